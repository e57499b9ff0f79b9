/*
 * Defines the shared constants and serializable data types that the comments call remoting
 * objects. Prop holds fixed GUID strings and derives an admin port name from the current session
 * and user. ProfileInfo groups the device setting packets and compares, marks, resets and copies
 * them packet by packet. CommandsInfo, CursorInfo, TouchsInfo and MultisInfo carry a command or
 * touch data, and each is stamped with a type GUID taken from the matching Prop constant.
 */
using System;
using System.Security.Principal;
using System.Diagnostics;
using IXVEVO.TALSALIA.MS;
using IXVEVO.TALSALIA.MS.KERNEL32;

namespace IXVEVO.TALSALIA.TS.SRV {
    public static class Prop
    {
        /// <summary>
        /// remoting for cursor control info
        /// </summary>
        public const string cursorinfoguidstring = "b53fc09a-ac89-4fda-a595-a70d5855ac25";
        /// <summary>
        /// remoting for touch event info
        /// </summary>
        public const string touchsinfoguidstring = "727f104d-bd3c-4a4d-82a3-f5638ff208e0";
        /// <summary>
        /// remoting for multi touch event info
        /// </summary>
        public const string multisinfoguidstring = "19ab93f2-d7ca-4a97-be45-635a8362842f";
        /// <summary>
        /// remoting for commands
        /// </summary>
        public const string commandsinfoguidstring = "c0c734bc-64a3-44a1-bde5-9bf95dac2256";
        /// <summary>
        /// remoting for channel port name
        /// </summary>
        public const string serverPortName = "cec990df-96c9-46aa-a46b-c00f5c941525";
        /// <summary>
        /// remoting for object uri
        /// </summary>
        public const string serverObjectUri = "9a88e759-adc6-41d4-b43f-17fbaec17d6e.soap";
        /// <summary>
        /// remoting for admin uri
        /// </summary>
        public const string adminObjectUri = "15e4b58c-32ee-4a59-9b4b-6cf454172b53.soap";

        /// <summary>
        /// Port name tied to the caller's session and user account, so two sessions or users get
        /// different names. It is recomputed on each read and is null if the derivation fails.
        /// </summary>
        public static string adminportname
        {
            get
            {
                return GetAdminPortName();
            }
        }

        /// <summary>
        /// Builds a GUID-shaped name from the session id followed by the user's SID string. For
        /// example, session 1 and SID "S-1-5-18" give "1S-1-5-18", which after stripping becomes
        /// "11518". Padding with zeros and reading it as 32 hex digits then yields
        /// "11518000-0000-0000-0000-000000000000".
        /// </summary>
        private static string GetAdminPortName()
        {
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                string name = Process.GetCurrentProcess().SessionId.ToString() + identity.User.ToString();
                // Removing the dashes and the letter S leaves only digits from a SID, and digits
                // are valid hex for the Guid constructor. The braces are stripped as well.
                name = name.Replace("-", "").Replace("S", "").Replace("{", "").Replace("}", "");
                // Short names are padded to 32 characters. Longer ones are cut to their first 32,
                // so only that prefix tells two names apart.
                while (name.Length < 32)
                {
                    name += "0";
                }
                // The 32-character string is read as 32 hex digits with no separators, and
                // ToString adds the dashes back.
                Guid guid = new Guid(name.Substring(0, 32));
                return guid.ToString();
            }
            catch (Exception)
            {
            }
            // Reached when any step throws, for example a FormatException from the Guid
            // constructor or a missing User on the identity. Callers must handle null.
            return null;
        }
    }


    [Serializable]
    public class ProfileInfo
    {
        public string tsIdentity;
        /// <summary>
        /// device calibration data
        /// </summary>
        public USR.Pocket calibration;
        /// <summary>
        /// calibrated states for the device
        /// </summary>
        public USR.Pocket calibrationKey;
        /// <summary>
        /// calibrated strokes
        /// </summary>
        public USR.Pocket calibrationStrokes;
        /// <summary>
        /// key for right click
        /// </summary>
        public USR.Pocket rightClickKey;
        /// <summary>
        /// double click interval
        /// </summary>
        public USR.Pocket doubleClickTime;
        /// <summary>
        /// report mode for the device:
        /// 0 - absolute mode
        /// 1 - relative mode
        /// </summary>
        public USR.Pocket reportMode;
        /// <summary>
        /// drag threshold for the device
        /// if this value is reached, then the
        /// drag operation is designated
        /// </summary>
        public USR.Pocket dragThreshold;
        /// <summary>
        /// buzzer lasting time
        /// </summary>
        public USR.Pocket buzzerTime;
        /// <summary>
        /// buzzer tone value
        /// </summary>
        public USR.Pocket buzzerTone;
        /// <summary>
        /// calibration offsets
        /// </summary>
        public USR.COffset offset;

        /// <summary>
        /// Every packet object is created before Initialize runs, because Initialize writes into
        /// them.
        /// </summary>
        public ProfileInfo()
        {
            calibration = new IXVEVO.TALSALIA.TS.USR.Pocket();
            calibrationKey = new IXVEVO.TALSALIA.TS.USR.Pocket();
            calibrationStrokes = new IXVEVO.TALSALIA.TS.USR.Pocket();
            rightClickKey = new IXVEVO.TALSALIA.TS.USR.Pocket();
            doubleClickTime = new IXVEVO.TALSALIA.TS.USR.Pocket();
            reportMode = new IXVEVO.TALSALIA.TS.USR.Pocket();
            dragThreshold = new IXVEVO.TALSALIA.TS.USR.Pocket();
            buzzerTime = new IXVEVO.TALSALIA.TS.USR.Pocket();
            buzzerTone = new IXVEVO.TALSALIA.TS.USR.Pocket();
            offset = new IXVEVO.TALSALIA.TS.USR.COffset();
            Initialize();
        }

        /// <summary>
        /// Clears the identity and gives each of the nine setting packets its packet id. offset has
        /// no id and is left unchanged.
        /// </summary>
        public void Initialize()
        {
            tsIdentity = "";
            calibration.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.CALIBRATION;
            calibrationKey.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.CALIBRATIONKEY;
            calibrationStrokes.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.CALIBRATIONSTROKES;
            rightClickKey.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.RIGHTCLICK;
            doubleClickTime.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.DOUBLECLICK;
            reportMode.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.REPORTMODE;
            dragThreshold.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.DRAGTHRESHOLD;
            buzzerTime.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.BUZZERTIME;
            buzzerTone.PropertyId = (byte)IXVEVO.TALSALIA.TS.USR.PKTID.BUZZERTONE;
        }

        /// <summary>
        /// Compares against a private, freshly constructed instance, so "empty" means equal to a
        /// default profile in identity and all nine packets.
        /// </summary>
        public bool IsEmpty()
        {
            return Equals(Empty);
        }

        /// <summary>
        /// Compares the identity and the nine packets in turn and stops at the first difference.
        /// offset takes no part in the comparison. This is an overload and does not replace
        /// object.Equals.
        /// </summary>
        internal bool Equals(ProfileInfo pInfo)
        {
            if (pInfo == null)
            {
                return false;
            }

            if (tsIdentity.Equals(pInfo.tsIdentity) &&
            calibration.Equals(pInfo.calibration) &&
            calibrationKey.Equals(pInfo.calibrationKey) &&
            calibrationStrokes.Equals(pInfo.calibrationStrokes) &&
            rightClickKey.Equals(pInfo.rightClickKey) &&
            doubleClickTime.Equals(pInfo.doubleClickTime) &&
            reportMode.Equals(pInfo.reportMode) &&
            dragThreshold.Equals(pInfo.dragThreshold) &&
            buzzerTime.Equals(pInfo.buzzerTime) &&
            buzzerTone.Equals(pInfo.buzzerTone))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes each counterpart packet to the matching packet's SetModified. Because of the
        /// &amp;&amp; chain, the first packet that returns false stops the calls, and every later
        /// packet is not visited. It returns true only if all nine return true.
        /// </summary>
        internal bool SetModified(ProfileInfo pInfo)
        {
            // if empty, return;
            if (pInfo == null)
            {
                return false;
            }
            if (calibration.SetModified(pInfo.calibration) &&
            calibrationStrokes.SetModified(pInfo.calibrationStrokes) &&
            calibrationKey.SetModified(pInfo.calibrationKey) &&
            rightClickKey.SetModified(pInfo.rightClickKey) &&
            doubleClickTime.SetModified(pInfo.doubleClickTime) &&
            reportMode.SetModified(pInfo.reportMode) &&
            dragThreshold.SetModified(pInfo.dragThreshold) &&
            buzzerTime.SetModified(pInfo.buzzerTime) &&
            buzzerTone.SetModified(pInfo.buzzerTone))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets ExtraValue back to zero on all nine setting packets of the given profile. A null
        /// profile is ignored.
        /// </summary>
        internal static void ResetMarks(ProfileInfo pInfo)
        {
            // if empty, return;
            if (pInfo == null)
            {
                return;
            }
            pInfo.calibration.ExtraValue = 0;
            pInfo.calibrationStrokes.ExtraValue = 0;
            pInfo.calibrationKey.ExtraValue = 0;
            pInfo.rightClickKey.ExtraValue = 0;
            pInfo.doubleClickTime.ExtraValue = 0;
            pInfo.reportMode.ExtraValue = 0;
            pInfo.dragThreshold.ExtraValue = 0;
            pInfo.buzzerTime.ExtraValue = 0;
            pInfo.buzzerTone.ExtraValue = 0;
        }

        /// <summary>
        /// Copies the identity string and delegates each packet's contents to Pocket.CopyFrom, so
        /// this instance keeps its own packet objects. offset is not copied.
        /// </summary>
        internal void CopyFrom(ProfileInfo pInfo)
        {
            // if empty, return;
            if (pInfo == null)
            {
                return;
            }

            this.tsIdentity = pInfo.tsIdentity;
            this.calibration.CopyFrom(pInfo.calibration);
            this.calibrationStrokes.CopyFrom(pInfo.calibrationStrokes);
            this.calibrationKey.CopyFrom(pInfo.calibrationKey);
            this.rightClickKey.CopyFrom(pInfo.rightClickKey);
            this.doubleClickTime.CopyFrom(pInfo.doubleClickTime);
            this.reportMode.CopyFrom(pInfo.reportMode);
            this.dragThreshold.CopyFrom(pInfo.dragThreshold);
            this.buzzerTime.CopyFrom(pInfo.buzzerTime);
            this.buzzerTone.CopyFrom(pInfo.buzzerTone);
        }

        /// <summary>
        /// Shared default instance used only by IsEmpty as the reference profile.
        /// </summary>
        private static ProfileInfo Empty = new ProfileInfo();
    }

    /// <summary>
    /// Stored as a byte. The members take the implicit values 0 to 7 in declaration order, so
    /// reordering them changes the values that are sent.
    /// </summary>
    public enum COMMAND : byte
    {
        NONE,
        HWRESET,
        RESTORE,
        SETVALUE,
        GETFACTORY,
        GETOEM,
        LBINPUT,
        APPREQ
    }

    [Serializable]
    public class CommandsInfo
    {
        public COMMAND command;
        public string xmlData;
        /// <summary>
        /// Every instance carries the same fixed type GUID, which identifies what kind of object it
        /// is.
        /// </summary>
        public readonly Guid typeguid = new Guid(Prop.commandsinfoguidstring);
    }


    /// <summary>
    /// class for remoting
    /// </summary>
    [Serializable]
    public class CursorInfo
    {
        public bool multitouch;
        /// <summary>
        /// Marks the object as cursor control info through its fixed GUID.
        /// </summary>
        public readonly Guid typeguid = new Guid(Prop.cursorinfoguidstring);
    }

    [Serializable]
    public class TouchsInfo
    {
        /// <summary>
        /// touch event hotspot
        /// </summary>
        public System.Drawing.Point hotspot;
        /// <summary>
        /// event type, see TouchEvent
        /// </summary>
        public uint touchevent;
        /// <summary>
        /// Fixed GUID that identifies touch event info.
        /// </summary>
        public readonly Guid typeguid = new Guid(Prop.touchsinfoguidstring);
    }

    [Serializable]
    public class MultisInfo
    {
        /// <summary>
        /// First of two touch points, each given as a hotspot position, a hotsize and an event
        /// code.
        /// </summary>
        public System.Drawing.Point hotspot1;
        public System.Drawing.Point hotsize1;
        public uint touchevent1;

        public System.Drawing.Point hotspot2;
        public System.Drawing.Point hotsize2;
        public uint touchevent2;


        /// <summary>
        /// Fixed GUID that identifies multi touch event info.
        /// </summary>
        public readonly Guid typeguid = new Guid(Prop.multisinfoguidstring);
    }
}
