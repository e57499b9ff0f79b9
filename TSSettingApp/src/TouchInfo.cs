/*
 * Fixed geometry for the calibration target: starting location, a moving distance four times that
 * location, the touch area and its half. Example: start (50,30) gives moving distance (200,120),
 * and an area of 41x41 gives half 20x20 by integer division.
 */
namespace TSSettingApp
{
	using System.Drawing;

	public struct TouchInfo
	{
		#region Private member
		private readonly Point _startingLocation;
		private readonly Point _movingDistance;
		private readonly Size _touchArea;
		private readonly Size _halfTouchArea;
		#endregion

		public TouchInfo(Point startingLocation, Size touchArea)
		{
			_startingLocation = startingLocation;
			_movingDistance = new Point(_startingLocation.X * 4, _startingLocation.Y * 4);
			_touchArea = touchArea;
			_halfTouchArea = new Size(_touchArea.Width / 2, _touchArea.Height / 2);
		}

		public Point StartingLocation
		{
			get { return _startingLocation; }
		}

		public Point MovingDistance
		{
			get { return _movingDistance; }
		}

		public Size TouchArea
		{
			get { return _touchArea; }
		}

		public Size HalfTouchArea
		{
			get { return _halfTouchArea; }
		}
	}//end class def
}
