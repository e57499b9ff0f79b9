using IXVEVO.TALSALIA.TS.SRV;
using IXVEVO.TALSALIA.TS.USR;

namespace IXVEVO.TALSALIA.TS.FRM
{
    /// <summary>
    /// The device's profile as the clients see it: one pocket per setting, filled from device states.
    /// </summary>
    public class Profile
    {
        private ProfileInfo _currentProfile = new ProfileInfo();

        public ProfileInfo CurrentProfile
        {
            get { return _currentProfile; }
            set { _currentProfile = value; }
        }

        public bool IsIdentified
        {
            get { return !string.IsNullOrEmpty(_currentProfile.tsIdentity); }
        }

        public void StoreIdentity(string identity)
        {
            _currentProfile.tsIdentity = identity;
        }

        // the settings in the order of Pockets() and Values(), with their limits
        private static readonly ushort[] Minimum =
        {
            CMN_DEFS.PACKET_DATA.CALIBRATION.COMMAND.PACKET_DATA_CALIB_CANCEL,
            (ushort)CMN_DEFS.PACKET_DATA.CALIBRATION.KEY.PACKET_CALIBRATION_KEY_DISABLED,
            CMN_DEFS.PACKET_DATA.CALIBRATION.STROKE.PACKET_CALIBRATION_STROKE_MIN,
            CMN_DEFS.PACKET_DATA.RIGHT_CLICK.PACKET_RTCLK_DELAY_MIN,
            CMN_DEFS.PACKET_DATA.DOUBLE_CLICK.PACKET_DBLCLK_TIME_MIN,
            (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED,
            CMN_DEFS.PACKET_DATA.DRAG.PACKET_DRAG_THRESHOLD_NORM_MIN,
            CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_MIN,
            CMN_DEFS.PACKET_DATA.BUZZER.TONE.PACKET_BUZZER_TONE_MIN,
        };

        private static readonly ushort[] Maximum =
        {
            CMN_DEFS.PACKET_DATA.CALIBRATION.COMMAND.PACKET_DATA_CALIB_START,
            (ushort)CMN_DEFS.PACKET_DATA.CALIBRATION.KEY.PACKET_CALIBRATION_KEY_SCROLLLOCK,
            CMN_DEFS.PACKET_DATA.CALIBRATION.STROKE.PACKET_CALIBRATION_STROKE_MAX,
            CMN_DEFS.PACKET_DATA.RIGHT_CLICK.PACKET_RTCLK_DELAY_MAX,
            CMN_DEFS.PACKET_DATA.DOUBLE_CLICK.PACKET_DBLCLK_TIME_MAX,
            (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH,
            CMN_DEFS.PACKET_DATA.DRAG.PACKET_DRAG_THRESHOLD_NORM_MAX,
            CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_MAX,
            CMN_DEFS.PACKET_DATA.BUZZER.TONE.PACKET_BUZZER_TONE_MAX,
        };

        private static Pocket[] Pockets(ProfileInfo profile)
        {
            return new Pocket[]
            {
                profile.calibration, profile.calibrationKey, profile.calibrationStrokes, profile.rightClickKey,
                profile.doubleClickTime, profile.reportMode, profile.dragThreshold, profile.buzzerTime, profile.buzzerTone
            };
        }

        private static ushort[] Values(DeviceState state)
        {
            return new ushort[]
            {
                state.calibration, state.calibrationkey, state.calibrationstroke, state.rightclickdelay,
                state.doubleclick, (ushort)state.mode, state.dragthreshold, state.buzzertime, state.buzzertone
            };
        }

        /// <summary>
        /// a fresh profile for the device whose OEM settings are given: limits, OEM and requested values
        /// </summary>
        public void Init(DeviceState oem)
        {
            _currentProfile = new ProfileInfo();
            Pocket[] pockets = Pockets(_currentProfile);
            ushort[] values = Values(oem);
            for (int i = 0; i < pockets.Length; i++)
            {
                pockets[i].MinimumValue = Minimum[i];
                pockets[i].MaximumValue = Maximum[i];
                pockets[i].OemValue = values[i];
                pockets[i].RequestValue = values[i];
            }
        }

        public void StoreDeviceState(DeviceStateType type, DeviceState state)
        {
            Pocket[] pockets = Pockets(_currentProfile);
            ushort[] values = Values(state);
            for (int i = 0; i < pockets.Length; i++)
            {
                switch (type)
                {
                    case DeviceStateType.CURRENT:
                        pockets[i].CurrentValue = values[i];
                        break;
                    case DeviceStateType.REQUEST:
                        pockets[i].RequestValue = values[i];
                        break;
                    case DeviceStateType.INITIAL:
                        pockets[i].DefaultValue = values[i];
                        break;
                }
            }
        }
    }
}
