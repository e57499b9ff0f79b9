/*
 * Drives the touch screen settings screen and its calibration, between an ITSSettingView and the
 * agent connection opened in Initialize. Packets reported by the agent arrive in OnPocketChange.
 * It fills _initial once per setting, stores every report in _current, and turns raw values into
 * control positions for the view. ChangeTouchScreenSettings goes the other way: it scales a
 * control position back to a raw value and sends it. SaveSettings makes the latest values the
 * baseline, and Closing sends back any baseline value that differs from the latest report, which
 * undoes unsaved changes. Calibration runs SetInitialTouchInfo, then GetNewLocation and
 * SetCalibrationInputs per target, and then CalibrationStatusChange, which fits the recorded
 * touches and sends the offset on completion.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IXVEVO.TALSALIA.TS.USR;

namespace TSSettingApp
{
    public class TSSettingPresenter
    {
        #region Private Members

        /// <summary>
        /// Receives every display update from OnPocketChange and ParseHardwareID; set once in the
        /// constructor.
        /// </summary>
        private ITSSettingView _view = null;
        /// <summary>
        /// Baseline settings: each setting is taken from the agent's report while its valid flag is
        /// false, then moves only through SaveSettings. Closing reverts to it, and
        /// ChangeTouchScreenSettings reads ranges and scale factors from it.
        /// </summary>
        private TouchScreenSettings _initial = default(TouchScreenSettings);
        /// <summary>
        /// Latest reported settings, overwritten by every packet. Nothing here writes it from the
        /// user's side, so it changes only after the agent reports a value.
        /// </summary>
        private TouchScreenSettings _current = default(TouchScreenSettings);
        /// <summary>
        /// Empty until the first non-empty hardware id is seen. Once set, the id is never parsed
        /// again.
        /// </summary>
        private string _hardwareIdentity = default(string);
        /// <summary>
        /// Null outside a calibration run: CalibrationInitialize creates it, and
        /// CalibrationStatusChange drops it when a run completes or is cancelled.
        /// </summary>
        private TouchData _touchData = default(TouchData);
        /// <summary>
        /// Buzzer time saved when the buzzer is switched off, so switching it on can restore it.
        /// Zero means nothing is saved.
        /// </summary>
        private ushort _buzzerTimeBeforeDisable;
        /// <summary>
        /// Static, so every presenter shares one point count.
        /// </summary>
        private static int _numberOfPoints;
        private int _touchScreenMode = default(int);
        private int _buzzerMode = default(int);
        /// <summary>
        /// Touches recorded in the current run. SetCalibrationInputs stops storing once this
        /// reaches NumberOfPoints.
        /// </summary>
        private int _count = default(int);
        /// <summary>
        /// Static like _numberOfPoints; holds the current target and its expected output while
        /// touches are paired.
        /// </summary>
        private static TouchCrosshairs _crosshairs = default(TouchCrosshairs);
        /// <summary>
        /// Report mode saved when calibration starts and sent back when it ends. Static, so it is
        /// shared by all presenters.
        /// </summary>
        private static ushort _currentMode = default(ushort);
        /// <summary>
        /// Created on the first SendOffset and reused for later ones.
        /// </summary>
        private COffset _offset = default(COffset);
        /// <summary>
        /// Null when Initialize threw. Methods that check it then skip every agent call.
        /// </summary>
        private ClientIPCImplWrapper _ipcClass = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize runs last, so both settings holders exist before its hooked handler can write
        /// into them.
        /// </summary>
        public TSSettingPresenter(ITSSettingView view)
        {
            _view = view;
            _hardwareIdentity = string.Empty;
            _initial = new TouchScreenSettings();
            _current = new TouchScreenSettings();
            _count = 0;
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backed by a static field, so setting it on one presenter changes it for all. Set it
        /// before calibration: TouchData receives it, GetNewLocation and SetCalibrationInputs stop
        /// at it, and CalculateOffset uses it as the number of fitted points.
        /// </summary>
        public int NumberOfPoints
        {
            get
            {
                return _numberOfPoints;
            }
            set
            {
                _numberOfPoints = value;
            }
        }

        /// <summary>
        /// Setting it sends the mode at once through ChangeTouchScreenSettings. 0 disables
        /// reporting and any other value selects PACKET_REPORT_MODE_DIGITIZER_MTOUCH.
        /// </summary>
        public int TouchScreenMode
        {
            get
            {
                return _touchScreenMode;
            }
            set
            {
                _touchScreenMode = value;
                ChangeTouchScreenSettings(PKTID.REPORTMODE, _touchScreenMode);
            }
        }

        /// <summary>
        /// Setting it sends a buzzer time through the BUZZERTIME rules. 0 switches the buzzer off,
        /// 1 switches it back on, and larger values are scaled.
        /// </summary>
        public int BuzzerMode
        {
            get
            {
                return _buzzerMode;
            }
            set
            {
                _buzzerMode = value;
                ChangeTouchScreenSettings(PKTID.BUZZERTIME, _buzzerMode);
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the calibration data only once per run, so later calls keep the first sizes. The
        /// point passed in lies a sixth of the form's width and an eighth of its height in, e.g.
        /// (200, 100) for a 1200×800 form.
        /// </summary>
        public void CalibrationInitialize(Size form, Size touchArea)
        {
            if (_touchData == null)
            {
                _touchData = new TouchData(new Point(form.Width / 6, form.Height / 8), touchArea, NumberOfPoints);
            }
        }

        /// <summary>
        /// Puts the crosshair on the starting location and sets its expected output to that corner
        /// plus HalfTouchArea. SetCalibrationInputs later pairs that output with the user's touch.
        /// </summary>
        public Point SetInitialTouchInfo(Size form, Size touchArea)
        {
            CalibrationInitialize(form, touchArea);
            _crosshairs.CurrentLocation = _touchData.TouchInfo.StartingLocation;
            _crosshairs.UserTouchOutput = new Point(_touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.HalfTouchArea.Width, _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.HalfTouchArea.Height);
            
            return _touchData.TouchInfo.StartingLocation;
        }

        /// <summary>
        /// Steps the target clockwise around a rectangle spanned by MovingDistance. With start
        /// (50,40) and distance (300,200) the path is (50,40) → (350,40) → (350,240) → (50,240) →
        /// (50,40). A location on no corner is returned unchanged.
        /// </summary>
        public Point GetNewLocation(Point location)
        {
            if (location.X == _touchData.TouchInfo.StartingLocation.X && location.Y == _touchData.TouchInfo.StartingLocation.Y)
            {
                location.X = location.X + _touchData.TouchInfo.MovingDistance.X;
            }
            else if (location.X == _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.MovingDistance.X)
            {
                if (location.Y == _touchData.TouchInfo.StartingLocation.Y)
                {
                    location.Y = location.Y + _touchData.TouchInfo.MovingDistance.Y;
                }
                else
                {
                    // Only the bottom-right corner reaches this branch, because the top-right case
                    // was taken just above.
                    location.X = _touchData.TouchInfo.StartingLocation.X;
                }
            }
            else if (location.Y == _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.MovingDistance.Y)
            {
                if (location.X == _touchData.TouchInfo.StartingLocation.X)
                {
                    location.Y = _touchData.TouchInfo.StartingLocation.Y;
                }
            }

            // Past the last point the location is still returned, but the crosshair stays on the
            // last target.
            if (_count < NumberOfPoints)
            {
                _crosshairs.CurrentLocation = location;
                _crosshairs.UserTouchOutput = new Point(location.X + _touchData.TouchInfo.HalfTouchArea.Width, location.Y + _touchData.TouchInfo.HalfTouchArea.Height);
            }

            return location;
        }

        /// <summary>
        /// Pairs the touch with the current target's expected output and stores the pair at
        /// TouchData.Index. Touches after NumberOfPoints are ignored and not counted.
        /// </summary>
        public void SetCalibrationInputs(Point input)
        {
            if (_count < NumberOfPoints)
            {
                _crosshairs.UserTouchInput = input;
                _touchData[TouchData.Index] = _crosshairs;
                _count++;
            }
        }

        /// <summary>
        /// Switches the device to digitizer-enabled reporting for the calibration run and puts the
        /// saved mode back afterwards.
        /// </summary>
        public void ChangeReportMode(CalibrationStatus status)
        {
            // Nothing can be saved or restored until the agent has reported a mode, and nothing
            // can be sent without a connection.
            if (!_current.modevalid || _ipcClass == null)
            {
                return;
            }
            switch (status)
            {
                case CalibrationStatus.STARTED:
                    _currentMode = _current.Mode.CurrentValue;
                    if (_current.Mode.CurrentValue != (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_ENABLED)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.REPORTMODE, (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_ENABLED);
                    }
                    break;
                // COMPLETED and CANCELLED carry DialogResult.Yes and No, so either answer to the
                // closing question ends here.
                case CalibrationStatus.CANCELLED:
                case CalibrationStatus.COMPLETED:
                    // _current.Mode follows the agent's reports. After the switch at start it
                    // differs from the saved mode, so the saved one is sent back. If the mode was
                    // already digitizer-enabled, nothing is sent.
                    if (_currentMode != _current.Mode.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.REPORTMODE, _currentMode);
                    }
                    break;
            }
        }

        /// <summary>
        /// True only strictly inside the target box whose top-left is the crosshair and whose size
        /// is TouchArea. With the crosshair at (50,40) and a 40×40 area, (60,60) passes, while
        /// (50,60) on the edge and (95,60) fail.
        /// </summary>
        public bool IsTouchValid(Point touchInput)
        {
            if (touchInput.X > _crosshairs.CurrentLocation.X && touchInput.X < _crosshairs.CurrentLocation.X + _touchData.TouchInfo.TouchArea.Width && touchInput.Y > _crosshairs.CurrentLocation.Y && touchInput.Y < _crosshairs.CurrentLocation.Y + _touchData.TouchInfo.TouchArea.Height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for touches in the gaps between the four corner targets: the middle, the top and
        /// bottom strips between the columns, and the left and right strips between the rows. With
        /// start (50,40), a 40×40 area and distance (300,200), (200,150) and (200,20) are true,
        /// while (60,60) in the first target and (60,20) in the corner zone are false, as are
        /// points on any boundary.
        /// </summary>
        public bool IsTouchNotValid(Point touchInput)
        {
            if (touchInput.X > _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.TouchArea.Width && touchInput.X < _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.MovingDistance.X && touchInput.Y > _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.TouchArea.Height && touchInput.Y < _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.MovingDistance.Y)
            {
                return true;
            }
            else if (touchInput.X > _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.TouchArea.Width && touchInput.X < _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.MovingDistance.X && touchInput.Y < _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.TouchArea.Height)
            {
                return true;
            }
            else if (touchInput.X > _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.TouchArea.Width && touchInput.X < _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.MovingDistance.X && touchInput.Y > _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.MovingDistance.Y)
            {
                return true;
            }
            else if (touchInput.X < _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.TouchArea.Width && touchInput.Y > _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.TouchArea.Height && touchInput.Y < _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.MovingDistance.Y)
            {
                return true;
            }
            else if (touchInput.X > _touchData.TouchInfo.StartingLocation.X + _touchData.TouchInfo.MovingDistance.X && touchInput.Y > _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.TouchArea.Height && touchInput.Y < _touchData.TouchInfo.StartingLocation.Y + _touchData.TouchInfo.MovingDistance.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters. The report mode is handled first, then the offset is computed from the
        /// recorded touches, and only then are those touches dropped.
        /// </summary>
        public void CalibrationStatusChange(CalibrationStatus status)
        {
            ChangeReportMode(status);
            if (status == CalibrationStatus.COMPLETED)
            {
                // Must run before _touchData is cleared below, because the fit reads the recorded
                // touches.
                SendOffset();
            }
            if (status != CalibrationStatus.STARTED)
            {
                // completed or cancelled: the next calibration stores its touches from the start
                _touchData = null;
                // TouchData.Index is static, so it is reset here too; otherwise the next run would
                // store from the old index.
                TouchData.Index = 0;
            }
            // Reset on every status, including STARTED, so each run counts from zero.
            _count = 0;
        }

        /// <summary>
        /// Fits one line per axis and sends both to the agent. Any exception, including one from
        /// missing touch data, is swallowed and nothing is sent.
        /// </summary>
        public void SendOffset()
        {
            try
            {
                if (_offset == null)
                {
                    _offset = new COffset();
                }
                // Each axis is fitted on its own: X inputs against X outputs, then Y inputs
                // against Y outputs.
                _offset.XProp = CalculateOffset(_touchData.UserInputs.Xs, _touchData.UserOutputs.Xs);
                _offset.YProp = CalculateOffset(_touchData.UserInputs.Ys, _touchData.UserOutputs.Ys);
                if (_ipcClass != null)
                {
                    _ipcClass._ipc.SetCursorPosOffset(_offset);
                }                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Least-squares fit of output ≈ intercept + slope·input. For inputs {100, 200} and outputs
        /// {110, 210}, sum = 300, squareSum = 50000, resultSum = 320 and inputResultSum = 53000,
        /// which gives intercept 10 and slope 1.
        /// </summary>
        public OffsetPoint CalculateOffset(ulong[] input, ulong[] output)
        {
            ulong sum = TSMath.CalculateSum(input);
            ulong squareSum = TSMath.CalculateSum(TSMath.CalculateSquare(input));
            ulong resultSum = TSMath.CalculateSum(output);
            ulong inputResultSum = TSMath.CalculateSum(TSMath.CalculateMultiply(input, output));
            // Laid out as the normal equations [[n, Σx], [Σx, Σx²]], with the right-hand side [Σy,
            // Σxy] in the first row of result. Matrix stores floats, so large sums lose precision.
            Matrix matrix = new Matrix(NumberOfPoints, sum, sum, squareSum, 0, 0);
            Matrix result = new Matrix(resultSum, inputResultSum, 0, 0, 0, 0);
            OffsetPoint offsetPoint = default(OffsetPoint);
            if (matrix != null && result != null)
            {
                // Multiply prepends by default, giving result × inverse. Its first row is the
                // inverse times [Σy, Σxy] because the inverse is symmetric, so Elements[0] and
                // Elements[1] hold intercept and slope.
                matrix.Invert();
                matrix.Multiply(result);

                offsetPoint.intercept = matrix.Elements[0];
                offsetPoint.slope = matrix.Elements[1];
            }

            // Only the upper side is limited: an intercept of 130 becomes 100, while a negative
            // intercept passes through unchanged.
            if (offsetPoint.intercept > 100)
            {
                offsetPoint.intercept = 100;
            }

            return offsetPoint;
        }

        /// <summary>
        /// Opens the agent connection. When Init returns false, the wrapper is kept, but no
        /// handlers are hooked and Register is not called, so no packets reach this presenter.
        /// </summary>
        public void Initialize()
        {
            try
            {
                _ipcClass = new ClientIPCImplWrapper();

                if (_ipcClass._ipc.Init())
                {
                    _ipcClass._ipc.OnPocketChange += new IXVEVO.TALSALIA.TS.ClientIPC.PocketChange(OnPocketChange);
                    _ipcClass._ipc.OnStatusChange += new IXVEVO.TALSALIA.TS.ClientIPC.StatusChange(OnStatusChange);
                    _ipcClass._ipc.Register();
                }
            }
            catch (Exception)
            {
                // A null connection marks failure, and the null checks elsewhere then skip IPC.
                _ipcClass = null;
            }
        }

        /// <summary>
        /// Registers again on the existing connection; does nothing when Initialize failed.
        /// </summary>
        public void Register()
        {
            if (_ipcClass != null)
            {
                _ipcClass._ipc.Register();
            }
        }

        /// <summary>
        /// The method will change the settings values interenally and 
        /// send to the service the new settings
        /// </summary>
        public void ChangeTouchScreenSettings(PKTID id, int value)
        {
            // Only sends: _current is not touched here and changes only when the agent reports the
            // new value. Any failure, such as a null connection or a decimal result outside
            // 0–65535 in a ushort cast, is swallowed and nothing is sent.
            ushort result = 0;
            try
            {
                switch (id)
                {
                        // Buzzer Time
                    case PKTID.BUZZERTIME:                        
                        // Overwritten in every branch below.
                        result = CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_DEFAULT;
                        
                        // 0 switches the buzzer off: the current time is remembered, then 0 is
                        // sent.
                        if (value == 0)
                        {
                            _buzzerTimeBeforeDisable = _current.BuzzerTime.CurrentValue;
                            result = 0;
                        }
                        else
                            if (value == 1)
                            {
                                // 1 switches it on again with the remembered time, clearing the
                                // memory. With nothing remembered, the baseline default is sent.
                                if (_buzzerTimeBeforeDisable != 0)
                                {
                                    result = _buzzerTimeBeforeDisable;
                                    _buzzerTimeBeforeDisable = 0;                                   
                                }
                                else
                                    result = _initial.BuzzerTime.DefaultValue;
                            }
                            else
                            {
                                // Position times factor, capped at the maximum. Math.Round on
                                // decimal rounds halves to even: factor 2.5 and position 5 give
                                // 12.5, which is sent as 12. Factor 25 and position 11 give 275,
                                // which is capped at a maximum of 250.
                                result = (ushort)(Math.Round((decimal)value * _initial.BuzzerTimeFactor));
                                if (result > _initial.BuzzerTime.MaximumValue)
                                {
                                    result = _initial.BuzzerTime.MaximumValue;
                                }
                            }
                        
                        _ipcClass._ipc.SetPocket(PKTID.BUZZERTIME, result);
                        break;
                        // Buzzer Tone
                    case PKTID.BUZZERTONE:                    
                        // Inverse of the mapping in OnPocketChange. With minimum 10, maximum 60
                        // and factor 5.00, position 4 gives 4·5 + 10 = 30. Results at or beyond
                        // either bound are pinned to it.
                        result = (ushort)(Math.Round((decimal)value * _initial.BuzzerToneFactor) + _initial.BuzzerTone.MinimumValue);
                        if (result <= _initial.BuzzerTone.MinimumValue)
                        {
                            result = _initial.BuzzerTone.MinimumValue;
                        }
                        else if (result >= _initial.BuzzerTone.MaximumValue)
                        {
                            result = _initial.BuzzerTone.MaximumValue;
                        }
                        _ipcClass._ipc.SetPocket(PKTID.BUZZERTONE, result);
                        break;
                        // Left Click Threshold
                    case PKTID.USR_PKT_LBUTTON_THRESHOLD:
                        // Sent as the raw control value, without scaling or range checks.
                        _ipcClass._ipc.SetPocket(PKTID.USR_PKT_LBUTTON_THRESHOLD, (ushort)value);
                        break;
                        // Bezel Mapping
                    case PKTID.USR_PKT_BEZEL_MAP:
                        // Bezel mapping and low power are accepted but send nothing.
                        break;
                        // Low Power
                    case PKTID.USR_PKT_LOW_POWER:
                        break;
                        // Double Click Time                        
                    case PKTID.DOUBLECLICK:                      
                        // Same scaling and clamping as buzzer tone, using the double-click factor
                        // and range; drag threshold and right-click delay below follow the same
                        // pattern.
                        result = (ushort)(Math.Round((decimal)value * _initial.DoubleClickTimeFactor) + _initial.DoubleClickTime.MinimumValue);
                        if (result <= _initial.DoubleClickTime.MinimumValue)
                        {
                            result = _initial.DoubleClickTime.MinimumValue;
                        }
                        else if (result >= _initial.DoubleClickTime.MaximumValue)
                        {
                            result = _initial.DoubleClickTime.MaximumValue;
                        }
                        _ipcClass._ipc.SetPocket(PKTID.DOUBLECLICK, result);
                        break;
                        // Drag Threshold
                    case PKTID.DRAGTHRESHOLD:
                        result = (ushort)(Math.Round((decimal)value * _initial.DragThresholdFactor) + _initial.DragThreshold.MinimumValue);
                        if (result <= _initial.DragThreshold.MinimumValue)
                        {
                            result = _initial.DragThreshold.MinimumValue;
                        }
                        else if (result >= _initial.DragThreshold.MaximumValue)
                        {
                            result = _initial.DragThreshold.MaximumValue;
                        }
                        _ipcClass._ipc.SetPocket(PKTID.DRAGTHRESHOLD, result);
                        break;
                        // Mode
                    case PKTID.REPORTMODE:
                        // 0 disables reporting, and any other value selects
                        // PACKET_REPORT_MODE_DIGITIZER_MTOUCH; no other mode can be chosen here.
                        result = (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH;
                        if (value == 0)
                        {
                            result = (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED;
                        }
                        else
                        {
                            result = (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH;
                        }
                        
                        _ipcClass._ipc.SetPocket(PKTID.REPORTMODE, result);
                        break;
                        // Right Click Delay
                    case PKTID.RIGHTCLICK:
                        result = (ushort)(Math.Round((decimal)value * _initial.RightClickDelayFactor) + _initial.RightClickDelay.MinimumValue);
                        if (result <= _initial.RightClickDelay.MinimumValue)
                        {
                            result = _initial.RightClickDelay.MinimumValue;
                        }
                        else if (result >= _initial.RightClickDelay.MaximumValue)
                        {
                            result = _initial.RightClickDelay.MaximumValue;
                        }
                        _ipcClass._ipc.SetPocket(PKTID.RIGHTCLICK, result);
                        break;
                        // Hardware calibration
                    case PKTID.CALIBRATION:
                        // Sent as the raw control value.
                        _ipcClass._ipc.SetPocket(PKTID.CALIBRATION, (ushort)value);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes the latest reported value the baseline for each setting the agent has reported, so
        /// Closing no longer reverts it. Nothing is sent.
        /// </summary>
        public void SaveSettings()
        {
            if (_current.buzzertimevalid)
            {
                _initial.BuzzerTime.CurrentValue = _current.BuzzerTime.CurrentValue;
            }

            if (_current.buzzertonevalid)
            {
                _initial.BuzzerTone.CurrentValue = _current.BuzzerTone.CurrentValue;
            }

            if (_current.doubleclickvalid)
            {
                _initial.DoubleClickTime.CurrentValue = _current.DoubleClickTime.CurrentValue;
            }

            if (_current.dragthresholdvalid)
            {
                _initial.DragThreshold.CurrentValue = _current.DragThreshold.CurrentValue;
            }

            if (_current.modevalid)
            {
                _initial.Mode.CurrentValue = _current.Mode.CurrentValue;
            }

            if (_current.rightclickdelayvalid)
            {
                _initial.RightClickDelay.CurrentValue = _current.RightClickDelay.CurrentValue;
            }
        }

        /// <summary>
        /// Undoes unsaved changes by sending each baseline value back. Send failures are swallowed.
        /// </summary>
        public void Closing()
        {
            try
            {
                if (_ipcClass == null)
                {
                    return;
                }
                // A setting is reverted only when both the baseline and a latest report exist and
                // they differ.
                if (_initial.buzzertimevalid && _current.buzzertimevalid)
                {
                    if (_initial.BuzzerTime.CurrentValue != _current.BuzzerTime.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.BUZZERTIME, _initial.BuzzerTime.CurrentValue);
                    }
                }
                if (_initial.buzzertonevalid && _current.buzzertonevalid)
                {
                    if (_initial.BuzzerTone.CurrentValue != _current.BuzzerTone.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.BUZZERTONE, _initial.BuzzerTone.CurrentValue);
                    }
                }
                if (_initial.doubleclickvalid && _current.doubleclickvalid)
                {
                    if (_initial.DoubleClickTime.CurrentValue != _current.DoubleClickTime.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.DOUBLECLICK, _initial.DoubleClickTime.CurrentValue);
                    }
                }
                if (_initial.dragthresholdvalid && _current.dragthresholdvalid)
                {
                    if (_initial.DragThreshold.CurrentValue != _current.DragThreshold.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.DRAGTHRESHOLD, _initial.DragThreshold.CurrentValue);
                    }
                }
                if (_initial.modevalid && _current.modevalid)
                {
                    if (_initial.Mode.CurrentValue != _current.Mode.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.REPORTMODE, _initial.Mode.CurrentValue);
                    }
                }
                if (_initial.rightclickdelayvalid && _current.rightclickdelayvalid)
                {
                    if (_initial.RightClickDelay.CurrentValue != _current.RightClickDelay.CurrentValue)
                    {
                        _ipcClass._ipc.SetPocket(PKTID.RIGHTCLICK, _initial.RightClickDelay.CurrentValue);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the agent to restore its defaults. The new values reach the view only through later
        /// packet reports.
        /// </summary>
        public void RestoreSettings()
        {
            try
            {
                if (_ipcClass != null)
                {
                    _ipcClass._ipc.Restore();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every case breaks without action, so status reports change neither the view nor the
        /// settings.
        /// </summary>
        private void OnStatusChange(object status)
        {
            switch ((CMN_DEFS.STATUS)status)
            {
                case CMN_DEFS.STATUS.USR_SERVICE_DISCONNECTED:
                    break;
                case CMN_DEFS.STATUS.USR_TOUCHPANEL_DETECTED:
                    break;
                case CMN_DEFS.STATUS.USR_TOUCHPANEL_REMOVED:
                    break;
                case CMN_DEFS.STATUS.USR_DRIVER_BOUND:
                    break;
                case CMN_DEFS.STATUS.USR_DRIVER_REMOVED:
                    break;
                case CMN_DEFS.STATUS.USR_DRIVER_CORRUPTED:
                    break;
                case CMN_DEFS.STATUS.USR_DRIVER_INIT_FAILED:
                    break;
                case CMN_DEFS.STATUS.USR_DRIVER_PNP_FAILED:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPORT:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONSPEED:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPROT:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONVOLTAGE:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPARAM:
                    break;
                case CMN_DEFS.STATUS.USR_UNEXPECTED_CONDATA:
                    break;
                case CMN_DEFS.STATUS.USR_CONPORT_OPEN_FAILED:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPORT_CONFIG:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPORT_TIMEOUTS:
                    break;
                case CMN_DEFS.STATUS.USR_INVALID_CONPORT_MASK:
                    break;
                case CMN_DEFS.STATUS.USR_IO_WAIT_FAILED:
                    break;
                case CMN_DEFS.STATUS.USR_IO_READ_FAILED:
                    break;
            }
        }

        /// <summary>
        /// Splits the id on ';' into model, serial and firmware fields. For "ABC;123;1;05" the
        /// model is ABC, the serial is 123 and the firmware version is 1.05. Fewer than four fields
        /// throws, and the caller's catch swallows it.
        /// </summary>
        private void ParseHardwareID(string hardwareID)
        {
            string[] parameters = hardwareID.Split(';');
            // The full id is shown before any field is read, so with a short id it still appears
            // while the other fields keep their old values.
            _view.HardwareIdentity = hardwareID;
            _view.TouchScreenModel = parameters[0];
            _view.Serial = parameters[1];
            _view.FwVersion = parameters[2] + "." + parameters[3];
        }

        /// <summary>
        /// Handles each packet the agent reports. It picks up the hardware id once, updates
        /// _initial and _current, and moves the matching control. Any exception, including a
        /// division by a zero factor, is swallowed and leaves the view unchanged.
        /// </summary>
        private void OnPocketChange(Pocket pocket)
        {
            try
            {
                if (pocket != null)
                {
                    // Only the first non-empty id is parsed. _hardwareIdentity is set before
                    // parsing, so a malformed id is not retried on later packets.
                    if (_ipcClass._ipc.HardWareID != null && !_ipcClass._ipc.HardWareID.Equals(string.Empty))
                    {
                        if (_hardwareIdentity.Equals(string.Empty))
                        {
                            _hardwareIdentity = _ipcClass._ipc.HardWareID;
                            ParseHardwareID(_hardwareIdentity);
                        }
                    }
                    PKTID packetId = (PKTID)pocket.PropertyId;
                    int value = Int32.MinValue;

                    switch (packetId)
                    {
                        case PKTID.BUZZERTIME:
                            // On the first report, the factor is the maximum divided by the
                            // control's step count, rounded to two places; unlike the other
                            // settings, it has no minimum offset. With maximum 250 and 10 steps,
                            // the factor is 25.00.
                            if (!_initial.buzzertimevalid)
                            {
                                _initial.BuzzerTime = pocket;
                                _initial.BuzzerTimeFactor = Math.Round((decimal)pocket.MaximumValue / (decimal)_view.GetTrackBarUnitNumber((int)packetId), 2);
                            }
                            _current.BuzzerTime = pocket;

                            // Disabled shows BUTTON_MODE_OFF, and the maximum shows
                            // BUTTON_MODE_DEFAULT. Above the factor, the position is value /
                            // factor, so 100 shows 4. Anything smaller shows BUTTON_MODE_ON.
                            if (pocket.CurrentValue == CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_DISABLED)
                            {
                                value = (int)CMN_DEFS.PACKET_DATA.REPORT.BUTTON_MODE.BUTTON_MODE_OFF;
                            }
                            else if (pocket.CurrentValue == _initial.BuzzerTime.MaximumValue)
                            {
                                value = (int)CMN_DEFS.PACKET_DATA.REPORT.BUTTON_MODE.BUTTON_MODE_DEFAULT;
                            }
                            else if (pocket.CurrentValue > _initial.BuzzerTimeFactor)
                            {
                                value = Convert.ToInt32(Math.Round((decimal)pocket.CurrentValue / _initial.BuzzerTimeFactor));
                            }
                            else
                            {
                                value = (int)CMN_DEFS.PACKET_DATA.REPORT.BUTTON_MODE.BUTTON_MODE_ON;
                            }
                            
                            _view.Update(value, (int)packetId);
                            break;
                        case PKTID.BUZZERTONE:
                            // On the first report, the factor is (maximum − minimum) / steps,
                            // rounded to two places. With range 10–60 and 10 steps it is 5.00;
                            // with range 100 and 3 steps it is 33.33.
                            if (!_initial.buzzertonevalid)
                            {
                                _initial.BuzzerTone = pocket;
                                _initial.BuzzerToneFactor = Math.Round((decimal)(pocket.MaximumValue - pocket.MinimumValue) / (decimal)_view.GetTrackBarUnitNumber((int)packetId), 2);
                            }
                            _current.BuzzerTone = pocket;

                            // Position = (current − minimum) / factor, so with minimum 10, factor
                            // 5.00 and current 30, the control moves to 4.
                            value = (int)Math.Round((decimal)(pocket.CurrentValue - _initial.BuzzerTone.MinimumValue) / _initial.BuzzerToneFactor);
                            _view.Update(value, (int)packetId);
                            break;
                        // These ids are accepted but neither stored nor shown.
                        case PKTID.USR_PKT_LBUTTON_THRESHOLD:
                            break;
                        case PKTID.USR_PKT_BEZEL_MAP:
                            break;
                        case PKTID.USR_PKT_LOW_POWER:
                            break;
                        case PKTID.DOUBLECLICK:
                            if (!_initial.doubleclickvalid)
                            {
                                _initial.DoubleClickTime = pocket;
                                _initial.DoubleClickTimeFactor = Math.Round((decimal)(pocket.MaximumValue - pocket.MinimumValue) / (decimal)_view.GetTrackBarUnitNumber((int)packetId), 2);
                            }
                            _current.DoubleClickTime = pocket;

                            value = (int)Math.Round((decimal)(pocket.CurrentValue - _initial.DoubleClickTime.MinimumValue) / _initial.DoubleClickTimeFactor);
                            _view.Update(value, (int)packetId);
                            break;
                        case PKTID.DRAGTHRESHOLD:
                            if (!_initial.dragthresholdvalid)
                            {
                                _initial.DragThreshold = pocket;
                                _initial.DragThresholdFactor = Math.Round((decimal)(pocket.MaximumValue - pocket.MinimumValue) / (decimal)_view.GetTrackBarUnitNumber((int)packetId), 2);
                            }
                            _current.DragThreshold = pocket;

                            value = (int)Math.Round((decimal)(pocket.CurrentValue - _initial.DragThreshold.MinimumValue) / _initial.DragThresholdFactor);
                            _view.Update(value, (int)packetId);
                            break;
                        case PKTID.REPORTMODE:
                            if (!_initial.modevalid)
                            {
                                _initial.Mode = pocket;
                            }
                            _current.Mode = pocket;

                            // Only the low byte of the value selects the mode. A mode not listed
                            // below leaves the view as it is.
                            CMN_DEFS.PACKET_DATA.REPORT.MODE mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)(byte)pocket.CurrentValue;
                            switch (mode)
                            {
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED:
                                    _view.Update((int)mode, (int)packetId);
                                    break;
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_ENABLED:
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE:
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_BOTH:
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MTOUCH:
                                case CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH:
                                    _view.Update((int)mode, (int)packetId);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case PKTID.RIGHTCLICK:
                            if (!_initial.rightclickdelayvalid)
                            {
                                _initial.RightClickDelay = pocket;
                                // Same factor and position rules as buzzer tone, using the
                                // right-click delay range.
                                _initial.RightClickDelayFactor = Math.Round((decimal)(pocket.MaximumValue - pocket.MinimumValue) / (decimal)_view.GetTrackBarUnitNumber((int)packetId), 2);
                            }
                            _current.RightClickDelay = pocket;

                            value = (int)Math.Round((decimal)(pocket.CurrentValue - _initial.RightClickDelay.MinimumValue) / _initial.RightClickDelayFactor);
                            _view.Update(value, (int)packetId);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
