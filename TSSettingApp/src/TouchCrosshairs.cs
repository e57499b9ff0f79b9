/*
 * One calibration point's drawn location and its recorded input and output touches; as a struct,
 * changes to a copy must be written back through the TouchData indexer.
 */
namespace TSSettingApp
{
	using System.Drawing;

	public struct TouchCrosshairs
	{
		private Point _currentLocation;
		private Point _userTouchInput;
		private Point _userTouchOutput;

		public Point CurrentLocation
		{
			get { return _currentLocation; }
			set { _currentLocation = value; }
		}

		public Point UserTouchInput
		{
			get { return _userTouchInput; }
			set { _userTouchInput = value; }
		}

		public Point UserTouchOutput
		{
			get { return _userTouchOutput; }
			set { _userTouchOutput = value; }
		}
	}//end class def
}
