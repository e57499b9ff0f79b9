using System;

namespace IXVEVO.TALSALIA.TS.USR.RST
{
    /// <summary>
    /// a displacement of two doubles in the touch coordinate space
    /// </summary>
    public struct Vector
    {
        public double X;
        public double Y;

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }

        public static Vector operator -(Vector a, Vector b)
        {
            return new Vector { X = a.X - b.X, Y = a.Y - b.Y };
        }

        public static double Determinant(Vector a, Vector b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}
