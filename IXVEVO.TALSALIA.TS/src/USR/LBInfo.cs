/*
 * Describes one injected pointer event, which ClientIPCImpl.SendLbInput serializes and sends under
 * the LBINPUT command. The event records whether it comes from the mouse or a digitizer pen, the
 * button or pen state, and the screen point. Both public constructors first run the private one to
 * set defaults, then store the type, the state cast to a byte, and the point. Because mouse and
 * pen states share the values 1 and 2, LbProp can only be read correctly together with IdType.
 */
using System;
using System.Drawing;
using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS.USR
{
    /// <summary>
    /// LB (LongBow) provides a Mechanism to send a mouse event down and up information
    /// </summary>
    [Serializable]
    public class LBInfo
    {
        /// <summary>
        /// Each instance carries its type GUID from Prop, in the same way as ResponseInfo,
        /// StatusInfo and UsrCmdInfo.
        /// </summary>
        public readonly Guid typeguid = new Guid(Prop.lbinfoguidstring);

        LB_TOUCHID idType;
        byte lbProp;
        Point pos;

        private LBInfo()
        {
            idType = LB_TOUCHID.NONE;
            lbProp = 0;
            pos = new Point(0, 0);
        }

        public LBInfo(LB_TOUCHID type, LB_STYLUS_PROP prop, Point pt)
            : this()
        {
            this.IdType = type;
            this.LbProp = (byte)prop;
            this.Pos = pt;
        }

        public LBInfo(LB_TOUCHID type, LB_MOUSE_PROP prop, Point pt)
            : this()
        {
            this.IdType = type;
            this.LbProp = (byte)prop;
            this.Pos = pt;
        }


        /// <summary>
        /// Touch GUID type
        /// </summary>
        public LB_TOUCHID IdType
        {
            get
            {
                return idType;
            }
            set
            {
                idType = value;
            }
        }

        /// <summary>
        /// Touch state
        /// </summary>        
        public byte LbProp
        {
            get
            {
                return lbProp;
            }
            set
            {
                lbProp = value;
            }
        }

        /// <summary>
        /// Touch Position
        /// </summary>
        public Point Pos
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }

        /// <summary>
        /// Both coordinates must lie in 1..0x7fff (32767), and 0 counts as invalid: (0, 100) and
        /// (100, 40000) both fail, while (1, 1) passes.
        /// </summary>
        public bool IsPosValid()
        {
            if (Pos.X > 0 && Pos.X <= 0x7fff && Pos.Y > 0 && Pos.Y <= 0x7fff)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// LB Touch ID enumeration
    /// </summary>
    [Serializable]
    public enum LB_TOUCHID : byte
    {
        NONE = 0,
        MOUSEID = 1,
        DIGITID = 2,
    }

    /// <summary>
    /// Mouse button property enumeration
    /// </summary>
    [Serializable]
    public enum LB_MOUSE_PROP : byte
    {
        BUTTON_NONE = 0,
        BUTTON_LEFT = 1,
        BUTTON_RIGHT = 2,
    }

    /// <summary>
    /// Pen property enumeration
    /// </summary>
    [Serializable]
    public enum LB_STYLUS_PROP : byte
    {
        NONE = 0,
        IN_RANGE = 1,
        TIP_SWITCH = 2,
    }
}
