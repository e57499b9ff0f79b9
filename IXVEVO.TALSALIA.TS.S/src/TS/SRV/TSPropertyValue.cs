using System;
using IXVEVO.TALSALIA.TS.USR;
using System.Drawing;

namespace IXVEVO.TALSALIA.TS.SRV
{
	public static class Prop
	{
		/// <summary>
		/// The cursorinfoguidstring
		/// </summary>
		public const string cursorinfoguidstring = "b53fc09a-ac89-4fda-a595-a70d5855ac25";
		/// <summary>
		/// The touchsinfoguidstring
		/// </summary>
		public const string touchsinfoguidstring = "727f104d-bd3c-4a4d-82a3-f5638ff208e0";
		/// <summary>
		/// The multisinfoguidstring
		/// </summary>
		public const string multisinfoguidstring = "19ab93f2-d7ca-4a97-be45-635a8362842f";
		/// <summary>
		/// The commandsinfoguidstring
		/// </summary>
		public const string commandsinfoguidstring = "c0c734bc-64a3-44a1-bde5-9bf95dac2256";

		public static string adminportname { get { return GetAdminPortName(); } }

		public const string serverPortName = "cec990df-96c9-46aa-a46b-c00f5c941525";
		public const string serverObjectUri = "9a88e759-adc6-41d4-b43f-17fbaec17d6e.soap";
		public const string adminObjectUri = "15e4b58c-32ee-4a59-9b4b-6cf454172b53.soap";

		private static string GetAdminPortName()
		{
			try
			{
				System.Security.Principal.WindowsIdentity myWIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				string userID = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString() + myWIdentity.User.ToString();
				userID = userID.Replace("-", "").Replace("S", "").Replace("{", "").Replace("}", "");
				while (userID.Length < 32)
				{
					userID = userID + "0";
				}
				System.Guid userGuid = new System.Guid(userID.Substring(0, 32));
				return userGuid.ToString();
			}
			catch (Exception)
			{
			}
			return null;
		}
	}

	/// <summary>
	/// The class ProfileInfo
	/// </summary>
	[Serializable]
	public class ProfileInfo
	{
		/// <summary>
		/// The calibration
		/// </summary>
		public Pocket calibration;
		/// <summary>
		/// The calibration key
		/// </summary>
		public Pocket calibrationKey;
		/// <summary>
		/// The calibration strokes
		/// </summary>
		public Pocket calibrationStrokes;
		/// <summary>
		/// The right click key
		/// </summary>
		public Pocket rightClickKey;

		/// <summary>
		/// The double click time
		/// </summary>
		public Pocket doubleClickTime;

		/// <summary>
		/// The report mode
		/// </summary>
		public Pocket reportMode;

		/// <summary>
		/// The drag threshold
		/// </summary>
		public Pocket dragThreshold;

		/// <summary>
		/// The buzzer time
		/// </summary>
		public Pocket buzzerTime;
		/// <summary>
		/// The buzzer tone
		/// </summary>
		public Pocket buzzerTone;
		/// <summary>
		/// The offset
		/// </summary>
		public COffset offset;

		//tsIdentity
		public string tsIdentity;

		/// <summary>
		/// Initializes a new instance of the ProfileInfo class
		/// </summary>
		public ProfileInfo()
		{
			calibration = new Pocket();
			calibrationKey = new Pocket();
			calibrationStrokes = new Pocket();
			rightClickKey = new Pocket();
			doubleClickTime = new Pocket();
			reportMode = new Pocket();
			dragThreshold = new Pocket();
			buzzerTime = new Pocket();
			buzzerTone = new Pocket();
			offset = new COffset();
			Initialize();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public void Initialize()
		{
			tsIdentity = "";
			calibration.PropertyId = (byte)PKTID.CALIBRATION;
			calibrationKey.PropertyId = (byte)PKTID.CALIBRATIONKEY;
			calibrationStrokes.PropertyId = (byte)PKTID.CALIBRATIONSTROKES;
			rightClickKey.PropertyId = (byte)PKTID.RIGHTCLICK;
			doubleClickTime.PropertyId = (byte)PKTID.DOUBLECLICK;
			reportMode.PropertyId = (byte)PKTID.REPORTMODE;
			dragThreshold.PropertyId = (byte)PKTID.DRAGTHRESHOLD;
			buzzerTime.PropertyId = (byte)PKTID.BUZZERTIME;
			buzzerTone.PropertyId = (byte)PKTID.BUZZERTONE;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		public bool IsEmpty()
		{
			return this.Equals(Empty);
		}
		/// <summary>
		/// The Empty
		/// </summary>
		static ProfileInfo Empty = new ProfileInfo();

		/// <summary>
		/// Equalses the specified tsprofile info.
		/// </summary>
		/// <param name="pInfo">The PInfo.</param>
		/// <returns></returns>
		internal bool Equals(ProfileInfo pInfo)
		{
			if (pInfo == null)
				return false;
			if ((tsIdentity.Equals(pInfo.tsIdentity)) &&
				calibration.Equals(pInfo.calibration) && 
				calibrationKey.Equals(pInfo.calibrationKey) &&
				calibrationStrokes.Equals(pInfo.calibrationStrokes) &&
				rightClickKey.Equals(pInfo.rightClickKey) &&
				doubleClickTime.Equals(pInfo.doubleClickTime) &&
				reportMode.Equals(pInfo.reportMode) &&
				dragThreshold.Equals(pInfo.dragThreshold) &&
				buzzerTime.Equals(pInfo.buzzerTime) &&
				buzzerTone.Equals(pInfo.buzzerTone))
				return true;
			return false;
		}

		/// <summary>
		/// Sets the modified.
		/// </summary>
		/// <param name="pInfo">The TSProfile info to set.</param>
		/// <returns></returns>
		internal bool SetModified(ProfileInfo pInfo)
		{
			if ((pInfo != null) &&
				calibration.SetModified(pInfo.calibration) &&
				calibrationStrokes.SetModified(pInfo.calibrationStrokes) &&
				calibrationKey.SetModified(pInfo.calibrationKey) &&
				rightClickKey.SetModified(pInfo.rightClickKey) &&
				doubleClickTime.SetModified(pInfo.doubleClickTime) &&
				reportMode.SetModified(pInfo.reportMode) &&
				dragThreshold.SetModified(pInfo.dragThreshold) &&
				buzzerTime.SetModified(pInfo.buzzerTime) &&
				buzzerTone.SetModified(pInfo.buzzerTone))
				return true;
			return false;
		}

		/// <summary>
		/// Resets the marks.
		/// </summary>
		/// <param name="pInfo">The PInfo.</param>
		internal static void ResetMarks(ProfileInfo pInfo)
		{
			if (pInfo == null)
				return;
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
		/// Copies from the specified tsprofile info.
		/// </summary>
		/// <param name="pInfo">The PInfo.</param>
		internal void CopyFrom(ProfileInfo pInfo)
		{
			if (pInfo == null)
				return;
			tsIdentity = pInfo.tsIdentity;
			calibration.CopyFrom(pInfo.calibration);
			calibrationStrokes.CopyFrom(pInfo.calibrationStrokes);
			calibrationKey.CopyFrom(pInfo.calibrationKey);
			rightClickKey.CopyFrom(pInfo.rightClickKey);
			doubleClickTime.CopyFrom(pInfo.doubleClickTime);
			reportMode.CopyFrom(pInfo.reportMode);
			dragThreshold.CopyFrom(pInfo.dragThreshold);
			buzzerTime.CopyFrom(pInfo.buzzerTime);
			buzzerTone.CopyFrom(pInfo.buzzerTone);
		}
	}
	/// <summary>
	/// The class CommandsInfo
	/// </summary>
	[Serializable]
	public class CommandsInfo
	{
		/// <summary>
		/// The TSPinfotypeguid
		/// </summary>
		public readonly System.Guid typeguid = new System.Guid(Prop.commandsinfoguidstring);
		/// <summary>
		/// The command
		/// </summary>
		public COMMAND command;
		/// <summary>
		/// The XML data
		/// </summary>
		public string xmlData;
	}
	/// <summary>
	/// The class CursorInfo
	/// </summary>
	[Serializable]
	public class CursorInfo
	{
		/// <summary>
		/// The TSPinfotypeguid
		/// </summary>
		public readonly System.Guid typeguid = new System.Guid(Prop.cursorinfoguidstring);
		/// <summary>
		/// The multitouch
		/// </summary>
		public bool multitouch;
	}
	/// <summary>
	/// The class TouchsInfo
	/// </summary>
	[Serializable]
	public class TouchsInfo
	{
		/// <summary>
		/// The TSPinfotypeguid
		/// </summary>
		public readonly System.Guid typeguid = new System.Guid(Prop.touchsinfoguidstring);
		/// <summary>
		/// The hotspot
		/// </summary>
		public Point hotspot;
		/// <summary>
		/// The touchevent
		/// </summary>
		public uint touchevent;
	}
	/// <summary>
	/// The class MultisInfo
	/// </summary>
	[Serializable]
	public class MultisInfo
	{
		/// <summary>
		/// The TSPinfotypeguid
		/// </summary>
		public readonly System.Guid typeguid = new System.Guid(Prop.multisinfoguidstring);
		/// <summary>
		/// The hotspot
		/// </summary>
		public Point hotspot1;
		public Point hotsize1;
		/// <summary>
		/// The touchevent
		/// </summary>
		public uint touchevent1;
		/// <summary>
		/// The hotspot
		/// </summary>
		public Point hotspot2;
		public Point hotsize2;
		/// <summary>
		/// The touchevent
		/// </summary>
		public uint touchevent2;
	}
}
