/*
 * Keeps one TouchCrosshairs record per calibration point plus the TouchInfo geometry, and builds
 * CalibrationPoints from the recorded input or output locations each time they are read. Length
 * and Index are static, so all instances share them, and the last constructor call sets the length
 * for all.
 */
namespace TSSettingApp
{
	using System;
	using System.Drawing;

	public class TouchData
	{
		#region Ctor
		static TouchData()
		{
			_index = 0;
		}

		public TouchData(Point startingLocation, Size touchArea, int length)
		{
			_length = length;
			if (_length > 0)
			{
				_touchCrosshairs = new TouchCrosshairs[_length];
			}

			_userInputs = new CalibrationPoints();
			_userOutputs = new CalibrationPoints();

			_touchInfo = new TouchInfo(startingLocation, touchArea);
		}
		#endregion

		#region Private
		private static int _length;
		private static int _index;
		private TouchInfo _touchInfo;
		private TouchCrosshairs[] _touchCrosshairs;
		#endregion

		#region Public
		public static int Length
		{
			get { return _length; }
		}

		public static int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		public TouchInfo TouchInfo
		{
			get { return _touchInfo;  }
		}

		public TouchCrosshairs this[int index]
		{
			get { return _touchCrosshairs[index]; }

			set
			{
				// Writes at or past Length are ignored; each accepted write advances the shared
				// Index, so writing the same slot twice counts twice.
				if (index < _length)
				{
					_touchCrosshairs[index] = value;
					_index++;
				}
			}
		}
		#endregion



		private CalibrationPoints _userOutputs;
		/// <summary>
		/// Each read rebuilds Points from the current crosshairs, so later writes show up on the
		/// next read.
		/// </summary>
		public CalibrationPoints UserOutputs
		{
			get
			{
				_userOutputs.Points = ConvertOutput(TouchDataType.Output);
				return _userOutputs;
			}
		}

		private CalibrationPoints _userInputs;
		public CalibrationPoints UserInputs
		{
			get
			{
				_userInputs.Points = ConvertOutput(TouchDataType.Input);
				return _userInputs;
			}
		}

		/// <summary>
		/// Copies one location per crosshair in index order; a slot never written holds the default
		/// Point (0,0).
		/// </summary>
		private Point[] ConvertOutput(TouchDataType type)
		{
			Point[] p = new Point[_length];
			for (int i = 0; i < _touchCrosshairs.Length; i++)
			{
				if (type == TouchDataType.Output)
				{
					//store in pixel coordinates
					p[i] = _touchCrosshairs[i].UserTouchOutput;
				}
				else
				{
					//store in pixel coordinates
					p[i] = _touchCrosshairs[i].UserTouchInput;
				}
			}
			return p;
		}
	}//end class def
}
