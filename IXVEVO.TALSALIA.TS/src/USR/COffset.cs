/*
 * Holds the named limits, defaults and codes for the touchscreen's packet settings and its driver
 * status values. It also holds the TSMODE choices built on the report-mode codes, and the per-axis
 * cursor offset that is exchanged with the admin side. The constants are plain bytes and ushorts,
 * while Pocket carries each setting value as UInt16. COffset is serialized by
 * ClientIPCImpl.SetCursorPosOffset under the OFFSETCURSOR command and comes back inside a
 * RESP.OFFSET response. There it is cached only when an OnPropertyChange handler is attached.
 */
using System;
using System.Linq;
using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS.USR
{
    public static class CMN_DEFS
    {
        /// <summary>
        /// packet data limits and values
        /// </summary>
        public static class PACKET_DATA
        {
            public static class BUZZER
            {
                public static class TIME
                {
                    /// <summary>
                    /// Disabled and minimum are both 0, so a buzzer time of 0 is inside the range
                    /// and means off; the default of 4 lies within 0..255.
                    /// </summary>
                    public const byte PACKET_BUZZER_TIME_DISABLED   = 0;
                    public const byte PACKET_BUZZER_TIME_MIN        = 0;
                    public const byte PACKET_BUZZER_TIME_DEFAULT    = 4;
                    public const byte PACKET_BUZZER_TIME_MAX        = 255;
                }

                public static class TONE
                {
                    /// <summary>
                    /// Tone has no disabled value: its range starts at 1, so 0 falls outside it.
                    /// </summary>
                    public const byte PACKET_BUZZER_TONE_MIN        = 1;
                    public const byte PACKET_BUZZER_TONE_DEFAULT    = 40;
                    public const byte PACKET_BUZZER_TONE_MAX        = 255;
                }
            }

            public static class CALIBRATION
            {
                /// <summary>
                /// The default calibration trigger key is scroll lock, value 4.
                /// </summary>
                public const KEY PACKET_CALIBRATION_KEY_DEFAULT = KEY.PACKET_CALIBRATION_KEY_SCROLLLOCK;

                public static class COMMAND
                {
                    public const byte PACKET_DATA_CALIB_CANCEL  = 0;
                    public const byte PACKET_DATA_CALIB_START   = 1;
                }

                /// <summary>
                /// The enabled keys use the single bits 1, 2 and 4, with 0 meaning disabled.
                /// </summary>
                public enum KEY : byte
                {
                    PACKET_CALIBRATION_KEY_DISABLED     = 0,
                    PACKET_CALIBRATION_KEY_NUMLOCK      = 1,
                    PACKET_CALIBRATION_KEY_CAPSLOCK     = 2,
                    PACKET_CALIBRATION_KEY_SCROLLLOCK   = 4,
                }

                public enum STATUS : byte
                {
                    PACKET_CALIB_STATUS_NOT     = 0,
                    PACKET_CALIB_STATUS_ONE     = 1,
                    PACKET_CALIB_STATUS_TWO     = 2,
                    PACKET_CALIB_STATUS_THREE   = 3,
                    PACKET_CALIB_STATUS_FOUR    = 4,
                }

                public static class STROKE
                {
                    /// <summary>
                    /// At least one calibration stroke is required; the default is 3.
                    /// </summary>
                    public const byte PACKET_CALIBRATION_STROKE_MIN     = 1;
                    public const byte PACKET_CALIBRATION_STROKE_DEFAULT = 3;
                    public const byte PACKET_CALIBRATION_STROKE_MAX     = 255;
                }
            }

            public static class DOUBLE_CLICK
            {
                /// <summary>
                /// 0 disables double click, so any enabled time lies in 1..255, with a default of
                /// 20.
                /// </summary>
                public const byte PACKET_DBLCLK_TIME_DISABLED   = 0;
                public const byte PACKET_DBLCLK_TIME_MIN        = 1;
                public const byte PACKET_DBLCLK_TIME_DEFAULT    = 20;
                public const byte PACKET_DBLCLK_TIME_MAX        = 255;
            }

            public static class DRAG
            {
                /// <summary>
                /// 0 and 1 are special settings, so a normal threshold runs from 2 up to 65535, the
                /// rest of the ushort range, with a default of 200; unlike the other groups these
                /// are ushort rather than byte.
                /// </summary>
                public const ushort PACKET_DRAG_THRESHOLD_SINGLE    = 0;
                public const ushort PACKET_DRAG_THRESHOLD_INSTANT   = 1;
                public const ushort PACKET_DRAG_THRESHOLD_NORM_MIN  = 2;
                public const ushort PACKET_DRAG_THRESHOLD_DEFAULT   = 200;
                public const ushort PACKET_DRAG_THRESHOLD_NORM_MAX  = 65535;
            }

            public static class REPORT
            {
                /// <summary>
                /// The default resolves to 6, the digitizer multitouch mode; MODE defines no value
                /// 5.
                /// </summary>
                public const MODE PACKET_REPORT_MODE_DEFAULT = MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH;

                public enum MODE : byte
                {
                    PACKET_REPORT_MODE_DISABLED         = 0,
                    PACKET_REPORT_MODE_MOUSE            = 1,
                    PACKET_REPORT_MODE_MTOUCH           = 2,
                    PACKET_REPORT_MODE_BOTH             = 3,
                    PACKET_REPORT_MODE_DIGITIZER_ENABLED = 4,
                    PACKET_REPORT_MODE_DIGITIZER_MTOUCH = 6,
                }

                /// <summary>
                /// positions of the settings app's buzzer duration trackbar: OFF disables the buzzer
                /// </summary>
                public enum BUTTON_MODE
                {
                    /// <summary>
                    /// This enum is int-based rather than byte-based like MODE, so its values need
                    /// an explicit cast before being passed to SetPocket's UInt16 parameter.
                    /// </summary>
                    BUTTON_MODE_OFF     = 0,
                    BUTTON_MODE_ON      = 1,
                    BUTTON_MODE_DEFAULT = 21,
                }
            }

            public static class RIGHT_CLICK
            {
                /// <summary>
                /// 0 disables the right-click delay; enabled delays run 1..255, with a default of
                /// 100.
                /// </summary>
                public const byte PACKET_RTCLK_DELAY_DISABLED   = 0;
                public const byte PACKET_RTCLK_DELAY_MIN        = 1;
                public const byte PACKET_RTCLK_DELAY_DEFAULT    = 100;
                public const byte PACKET_RTCLK_DELAY_MAX        = 255;
            }
        }

        /// <summary>
        /// available status from from TS drivers
        /// </summary>
        [Serializable]
        public enum STATUS : byte
        {
            /// <summary>
            /// Codes 20 to 72 are packet statuses; a StatusInfo carries one such byte, and
            /// ClientIPCImpl raises OnStatusChange with it boxed as an object.
            /// </summary>
            PACKET_STATUS_CALIB_START       = 20,
            PACKET_STATUS_CALIB_CANCEL      = 21,
            PACKET_STATUS_CALIB_MORE        = 22,
            PACKET_STATUS_CALIB_KEYBD       = 23,
            PACKET_STATUS_CALIB_TIMEOUT     = 24,
            PACKET_STATUS_CALIB_2TOUCH      = 29,
            PACKET_STATUS_CALIB_CAM1        = 33,
            PACKET_STATUS_CALIB_CAM0        = 34,
            PACKET_STATUS_FACTORY           = 36,
            PACKET_STATUS_NUMLOCK           = 70,
            PACKET_STATUS_CAPSLOCK          = 71,
            PACKET_STATUS_SCROLLLOCK        = 72,

            // service and driver states
            USR_SERVICE_DISCONNECTED        = 100,
            /// <summary>
            /// Values 100 to 119 are contiguous, so a status in that range is a service or driver
            /// state rather than a packet status.
            /// </summary>
            USR_TOUCHPANEL_DETECTED         = 101,
            USR_TOUCHPANEL_REMOVED          = 102,
            USR_DRIVER_BOUND                = 103,
            USR_DRIVER_REMOVED              = 104,
            USR_DRIVER_CORRUPTED            = 105,
            USR_DRIVER_INIT_FAILED          = 106,
            USR_DRIVER_PNP_FAILED           = 107,
            USR_INVALID_CONPORT             = 108,
            USR_INVALID_CONSPEED            = 109,
            USR_INVALID_CONPROT             = 110,
            USR_INVALID_CONVOLTAGE          = 111,
            USR_INVALID_CONPARAM            = 112,
            USR_UNEXPECTED_CONDATA          = 113,
            USR_CONPORT_OPEN_FAILED         = 114,
            USR_INVALID_CONPORT_CONFIG      = 115,
            USR_INVALID_CONPORT_TIMEOUTS    = 116,
            USR_INVALID_CONPORT_MASK        = 117,
            USR_IO_WAIT_FAILED              = 118,
            USR_IO_READ_FAILED              = 119
        };
    }

    /// <summary>
    /// touch screen states as the settings app shows them, by the report mode the device is in
    /// </summary>
    public enum TSMODE
    {
        /// <summary>
        /// Each value is the matching report-mode byte widened to int: DISABLE 0, LITE2_TAP 1,
        /// HYBRID 3, ENABLE 4, DEFAULT 6. Casting a REPORTMODE Pocket value to TSMODE therefore
        /// names it only for those codes; 2, multitouch alone, has no TSMODE name.
        /// </summary>
        DISABLE     = (int)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED,
        ENABLE      = (int)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_ENABLED,
        DEFAULT     = (int)CMN_DEFS.PACKET_DATA.REPORT.PACKET_REPORT_MODE_DEFAULT,
        HYBRID      = (int)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_BOTH,
        LITE2_TAP   = (int)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE,
    }

    /// <summary>
    /// offset units (slope and intercept)
    /// </summary>
    [Serializable]
    public struct OffsetPoint
    {
        public float intercept;
        public float slope;
    }

    [Serializable]
    public class COffset
    {
        /// <summary>
        /// XProp and YProp keep a separate slope and intercept pair for each axis.
        /// </summary>
        public OffsetPoint XProp;
        public OffsetPoint YProp;

        /// <summary>
        /// The parameterless constructor leaves both axes at zero slope and zero intercept.
        /// </summary>
        public COffset() { }
    }
}
