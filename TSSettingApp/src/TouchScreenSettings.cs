/*
 * Holds the controller's settings as Pocket values, each paired with a validity flag, and for
 * buzzer and timing settings a separate ushort factor. Storing a Pocket through its property marks
 * that setting valid. The lowercase flag properties accept only false, so outside code can clear a
 * flag but can set one only by storing a value. allvalid tests and clears all eleven flags
 * together, while anyvalid reports whether at least one is set.
 */
namespace TSSettingApp
{
	using IXVEVO.TALSALIA.TS.USR;

	public class TouchScreenSettings
	{
		/// <summary>
		/// Every flag starts false, so nothing counts as valid until a value is stored.
		/// </summary>
		private bool _modelvalid = false;
		private bool _fwmajorvalid = false;
		private bool _fwminorvalid = false;
		private bool _serialvalid = false;
		private bool _calibrationvalid = false;
		private Pocket _calibration = null;

		private bool _modevalid = false;
		private Pocket _mode = null;

		private bool _buzzertonevalid = false;
		private decimal _buzzerToneFactor;
		private Pocket _buzzerTone = null;

		private bool _buzzertimevalid = false;
		private decimal _buzzerTimeFactor;
		private Pocket _buzzerTime = null;

		private bool _rightclickdelayvalid = false;
		private decimal _rightClickDelayFactor;
		private Pocket _rightClickDelay = null;

		private bool _doubleclickvalid = false;
		private decimal _doubleClickTimeFactor;
		private Pocket _doubleClickTime = null;

		private bool _dragthresholdvalid = false;
		private decimal _dragThresholdFactor;
		private Pocket _dragThreshold = null;

		#region public Properties
		/// <summary>
		/// Assigning true does nothing; assigning false clears all eleven flags at once.
		/// </summary>
		public bool allvalid
		{
			get
			{
				// True only when every one of the eleven flags is set, calibration included.
				if (_modelvalid && _modevalid && _fwmajorvalid && _fwminorvalid && _serialvalid &&
					_buzzertonevalid && _doubleclickvalid && _dragthresholdvalid && _rightclickdelayvalid &&
					_buzzertimevalid && _calibrationvalid)
				{
					return true;
				}
				else
					return false;
			}
			set
			{
				if (value == false)
				{
					_modelvalid = value;
					_modevalid = value;
					_fwmajorvalid = value;
					_fwminorvalid = value;
					_serialvalid = value;
					_buzzertimevalid = value;
					_buzzertonevalid = value;
					_doubleclickvalid = value;
					_dragthresholdvalid = value;
					_calibrationvalid = value;
					_rightclickdelayvalid = value;
				}
			}
		}

		/// <summary>
		/// True when at least one flag is set, so false means nothing has been stored since
		/// construction or the last clear.
		/// </summary>
		public bool anyvalid
		{
			get
			{
				if (_modelvalid || _modevalid || _fwmajorvalid || _fwminorvalid || _serialvalid ||
					_buzzertonevalid || _rightclickdelayvalid || _doubleclickvalid || _dragthresholdvalid ||
					_buzzertimevalid || _calibrationvalid)
				{
					return true;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Like every flag setter here, true is ignored; only false reaches the field.
		/// </summary>
		public bool modelvalid
		{
			get { return _modelvalid; }
			set
			{
				if (value == false)
				{
					_modelvalid = value;
				}
			}
		}

		public bool fwmajorvalid
		{
			get { return _fwmajorvalid; }
			set
			{
				if (value == false)
				{
					_fwmajorvalid = value;
				}
			}
		}

		public bool fwminorvalid
		{
			get { return _fwminorvalid; }
			set
			{
				if (value == false)
				{
					_fwminorvalid = value;
				}
			}
		}
		public bool serialvalid
		{
			get { return _serialvalid; }
			set
			{
				if (value == false)
				{
					_serialvalid = value;
				}
			}
		}
		public bool calibrationvalid
		{
			get { return _calibrationvalid; }
			set
			{
				if (value == false)
				{
					_calibrationvalid = value;
				}
			}
		}
		/// <summary>
		/// Any assignment, null included, sets the calibration flag to true.
		/// </summary>
		public Pocket Calibration
		{
			get { return _calibration; }
			set
			{
				_calibration = value;
				_calibrationvalid = true;
			}
		}
		public bool modevalid
		{
			get { return _modevalid; }
			set
			{
				if (value == false)
				{
					_modevalid = value;
				}
			}
		}
		public Pocket Mode
		{
			get { return _mode; }
			set
			{
				_mode = value;
				_modevalid = true;
			}
		}
		public bool buzzertonevalid
		{
			get { return _buzzertonevalid; }
			set
			{
				if (value == false)
				{
					_buzzertonevalid = value;
				}
			}
		}
		/// <summary>
		/// The factor is kept apart from the Pocket: setting it leaves buzzertonevalid unchanged,
		/// and a Pocket assignment leaves the factor as it was.
		/// </summary>
		public decimal BuzzerToneFactor
		{
			get { return _buzzerToneFactor; }
			set { _buzzerToneFactor = value; }
		}
		public Pocket BuzzerTone
		{
			get { return _buzzerTone; }
			set
			{
				_buzzerTone = value;
				_buzzertonevalid = true;
			}
		}

		public bool buzzertimevalid
		{
			get { return _buzzertimevalid; }
			set
			{
				if (value == false)
				{
					_buzzertimevalid = value;
				}
			}
		}
		public decimal BuzzerTimeFactor
		{
			get { return _buzzerTimeFactor; }
			set { _buzzerTimeFactor = value; }
		}
		public Pocket BuzzerTime
		{
			get { return _buzzerTime; }
			set
			{
				_buzzerTime = value;
				_buzzertimevalid = true;
			}
		}
		public bool rightclickdelayvalid
		{
			get { return _rightclickdelayvalid; }
			set
			{
				if (value == false)
				{
					_rightclickdelayvalid = value;
				}
			}
		}
		public decimal RightClickDelayFactor
		{
			get { return _rightClickDelayFactor; }
			set { _rightClickDelayFactor = value; }
		}
		public Pocket RightClickDelay
		{
			get { return _rightClickDelay; }
			set
			{
				_rightClickDelay = value;
				_rightclickdelayvalid = true;
			}
		}
		public bool doubleclickvalid
		{
			get { return _doubleclickvalid; }

			set
			{
				if (value == false)
				{
					_doubleclickvalid = value;
				}
			}
		}
		public decimal DoubleClickTimeFactor
		{
			get { return _doubleClickTimeFactor; }
			set { _doubleClickTimeFactor = value; }
		}
		public Pocket DoubleClickTime
		{
			get { return _doubleClickTime; }
			set
			{
				_doubleClickTime = value;
				_doubleclickvalid = true;
			}
		}
		public bool dragthresholdvalid
		{
			get { return _dragthresholdvalid; }
			set
			{
				if (value == false)
				{
					_dragthresholdvalid = value;
				}
			}
		}
		public decimal DragThresholdFactor
		{
			get { return _dragThresholdFactor; }
			set { _dragThresholdFactor = value; }
		}
		public Pocket DragThreshold
		{
			get { return _dragThreshold; }
			set
			{
				_dragThreshold = value;
				_dragthresholdvalid = true;
			}
		}
		#endregion
	}//end TouchScreenSettings
}
