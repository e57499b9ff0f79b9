using IXVEVO.TALSALIA.TS.USR;

namespace IXVEVO.TALSALIA.TS.FRM
{
    public enum DeviceStateType
    {
        CURRENT,
        REQUEST,
        INITIAL
    }

    /// <summary>
    /// One set of device values (current, initial, desired or OEM). Storing a value marks it valid;
    /// each field has a ReqStatus that the state walks use to ask for or write it once.
    /// </summary>
    public class DeviceState
    {
        /// <summary>
        /// Whether a field may still be requested from (or written to) the device.
        /// </summary>
        public class ReqStatus
        {
            private bool _requested;

            public bool canRequest
            {
                get { return !this._requested; }
            }

            public void Requested()
            {
                this._requested = true;
            }

            public void Reset()
            {
                this._requested = false;
            }
        }

        public byte ID;

        private byte _model;
        private uint _serial;
        private byte _fwmajor;
        private byte _fwminor;
        private byte _hwCapability;
        private CMN_DEFS.PACKET_DATA.REPORT.MODE _mode;
        private byte _calibration;
        private byte _calibrationkey;
        private byte _calibrationstroke;
        private byte _buzzertime;
        private byte _buzzertone;
        private byte _doubleclick;
        private byte _rightclickdelay;
        private ushort _dragthreshold;

        public bool modelvalid;
        public bool serialvalid;
        private bool fwmajorvalid;
        private bool fwminorvalid;
        public bool hwCapabilityValid;
        public bool modevalid;
        public bool calibrationvalid;
        public bool calibrationkeyvalid;
        public bool calibrationstrokevalid;
        public bool buzzertimevalid;
        public bool buzzertonevalid;
        public bool doubleclickvalid;
        public bool rightclickdelayvalid;
        public bool dragthresholdvalid;

        public readonly ReqStatus modelStatus = new ReqStatus();
        public readonly ReqStatus serialStatus = new ReqStatus();
        public readonly ReqStatus fwStatus = new ReqStatus();
        public readonly ReqStatus hwCapabilityStatus = new ReqStatus();
        public readonly ReqStatus modeStatus = new ReqStatus();
        public readonly ReqStatus calibrationStatus = new ReqStatus();
        public readonly ReqStatus calibrationkeyStatus = new ReqStatus();
        public readonly ReqStatus calibrationstrokeStatus = new ReqStatus();
        public readonly ReqStatus buzzertimeStatus = new ReqStatus();
        public readonly ReqStatus buzzertoneStatus = new ReqStatus();
        public readonly ReqStatus doubleclickStatus = new ReqStatus();
        public readonly ReqStatus rightclickdelayStatus = new ReqStatus();
        public readonly ReqStatus dragthresholdStatus = new ReqStatus();

        public byte model { get { return _model; } set { _model = value; modelvalid = true; } }
        public uint serial { get { return _serial; } set { _serial = value; serialvalid = true; } }
        public byte fwmajor { get { return _fwmajor; } set { _fwmajor = value; fwmajorvalid = true; } }
        public byte fwminor { get { return _fwminor; } set { _fwminor = value; fwminorvalid = true; } }
        public byte hwCapability { get { return _hwCapability; } set { _hwCapability = value; hwCapabilityValid = true; } }
        public CMN_DEFS.PACKET_DATA.REPORT.MODE mode { get { return _mode; } set { _mode = value; modevalid = true; } }
        public byte calibration { get { return _calibration; } set { _calibration = value; calibrationvalid = true; } }
        public byte calibrationkey { get { return _calibrationkey; } set { _calibrationkey = value; calibrationkeyvalid = true; } }
        public byte calibrationstroke { get { return _calibrationstroke; } set { _calibrationstroke = value; calibrationstrokevalid = true; } }
        public byte buzzertime { get { return _buzzertime; } set { _buzzertime = value; buzzertimevalid = true; } }
        public byte buzzertone { get { return _buzzertone; } set { _buzzertone = value; buzzertonevalid = true; } }
        public byte doubleclick { get { return _doubleclick; } set { _doubleclick = value; doubleclickvalid = true; } }
        public byte rightclickdelay { get { return _rightclickdelay; } set { _rightclickdelay = value; rightclickdelayvalid = true; } }
        public ushort dragthreshold { get { return _dragthreshold; } set { _dragthreshold = value; dragthresholdvalid = true; } }

        /// <summary>
        /// both firmware numbers are stored
        /// </summary>
        public bool fwvalid
        {
            get { return fwmajorvalid && fwminorvalid; }
        }

        private ReqStatus[] Statuses
        {
            get
            {
                return new ReqStatus[]
                {
                    modelStatus, serialStatus, fwStatus, hwCapabilityStatus, modeStatus, calibrationStatus,
                    calibrationkeyStatus, calibrationstrokeStatus, buzzertimeStatus, buzzertoneStatus,
                    doubleclickStatus, rightclickdelayStatus, dragthresholdStatus
                };
            }
        }

        /// <summary>
        /// true when every value is stored. Setting it false forgets them all and makes every
        /// field askable again, which starts a fresh gathering.
        /// </summary>
        public bool allvalid
        {
            get
            {
                return modelvalid && serialvalid && fwvalid && hwCapabilityValid && modevalid && calibrationvalid
                    && calibrationkeyvalid && calibrationstrokevalid && buzzertimevalid && buzzertonevalid
                    && doubleclickvalid && rightclickdelayvalid && dragthresholdvalid;
            }
            set
            {
                modelvalid = serialvalid = fwmajorvalid = fwminorvalid = hwCapabilityValid = modevalid = value;
                calibrationvalid = calibrationkeyvalid = calibrationstrokevalid = value;
                buzzertimevalid = buzzertonevalid = doubleclickvalid = rightclickdelayvalid = dragthresholdvalid = value;
                if (!value)
                {
                    foreach (ReqStatus status in Statuses)
                    {
                        status.Reset();
                    }
                }
            }
        }

        public bool anyvalid
        {
            get
            {
                return modelvalid || serialvalid || fwmajorvalid || fwminorvalid || hwCapabilityValid || modevalid
                    || calibrationvalid || calibrationkeyvalid || calibrationstrokevalid || buzzertimevalid
                    || buzzertonevalid || doubleclickvalid || rightclickdelayvalid || dragthresholdvalid;
            }
        }

        /// <summary>
        /// takes the other state's values and which of them are valid
        /// </summary>
        public void CopyDeviceState(DeviceState other)
        {
            this.ID = other.ID;
            this._model = other._model; this.modelvalid = other.modelvalid;
            this._serial = other._serial; this.serialvalid = other.serialvalid;
            this._fwmajor = other._fwmajor; this.fwmajorvalid = other.fwmajorvalid;
            this._fwminor = other._fwminor; this.fwminorvalid = other.fwminorvalid;
            this._hwCapability = other._hwCapability; this.hwCapabilityValid = other.hwCapabilityValid;
            this._mode = other._mode; this.modevalid = other.modevalid;
            this._calibration = other._calibration; this.calibrationvalid = other.calibrationvalid;
            this._calibrationkey = other._calibrationkey; this.calibrationkeyvalid = other.calibrationkeyvalid;
            this._calibrationstroke = other._calibrationstroke; this.calibrationstrokevalid = other.calibrationstrokevalid;
            this._buzzertime = other._buzzertime; this.buzzertimevalid = other.buzzertimevalid;
            this._buzzertone = other._buzzertone; this.buzzertonevalid = other.buzzertonevalid;
            this._doubleclick = other._doubleclick; this.doubleclickvalid = other.doubleclickvalid;
            this._rightclickdelay = other._rightclickdelay; this.rightclickdelayvalid = other.rightclickdelayvalid;
            this._dragthreshold = other._dragthreshold; this.dragthresholdvalid = other.dragthresholdvalid;
        }
    }
}
