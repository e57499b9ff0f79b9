/*
 * Stores a set of calibration points and splits them into parallel UInt64 X and Y arrays each time
 * Points is assigned; ToString lists them one "{x,y}" pair per line.
 */
namespace TSSettingApp
{
	using System;
	using System.Drawing;
	/// <summary>
	/// Data structure and is passed to class when user has finished touching upon each confirmation point.
	/// </summary>
	public class CalibrationPoints
	{
		public const float MAXIMUM = 100f;

		private UInt64[] _x;
		private UInt64[] _y;
		private Point[] _p;
		public UInt64[] Xs
		{
			get { return _x; }
		}
		public UInt64[] Ys
		{
			get { return _y; }
		}
		public Point[] Points
		{   set
			{
				_p = value;
				// Null or empty input keeps the earlier Xs and Ys, which are null if nothing was
				// ever assigned.
				if (!((_p == null) || (_p.Length <= 0)))
				{
					Convert();
				}
			}
		}
		private void Convert()
		{ // convert from drawing.point struct to UInt64[].
		  // No maths, no normalization.
			if (!((_p == null) || (_p.Length <= 0)))
			{
				_x = new UInt64[_p.Length];
				_y = new UInt64[_p.Length];
				for (int i = 0; i < _p.Length; i++)
				{
					// The unchecked cast wraps negative coordinates, so -1 becomes
					// 18446744073709551615.
					_x[i] = (UInt64)(_p[i].X);
					_y[i] = (UInt64)(_p[i].Y);
				}
			}
		}
		public override string ToString()
		{
			string s = string.Empty;

			if (_p == null)
				return s;

			foreach (Point p in _p)
			{
				s += "{" + p.X.ToString() + "," +p.Y.ToString() + "}" + System.Environment.NewLine;
			}
			return s;
		}


	}
}
