using System.Drawing;
using IXVEVO.TALSALIA.MS.USER32;

namespace IXVEVO.TALSALIA.TS.NXT.DATA
{
    public class EventItemQuad
    {
        private int _o;
        private int _t;

        private Point _p1;
        private Size _s1;
        private double _c1;
        private Point _p2;
        private Size _s2;
        private double _c2;
        private Point _p3;
        private Size _s3;
        private double _c3;
        private Point _p4;
        private Size _s4;
        private double _c4;

        public int O
        {
            get
            {
                return _o;
            }
            set
            {
                _o = value;
            }
        }

        public int T
        {
            get
            {
                return _t;
            }
            set
            {
                _t = value;
            }
        }

        public Point P1
        {
            get
            {
                return _p1;
            }
            set
            {
                _p1 = value;
            }
        }

        public Size S1
        {
            get
            {
                return _s1;
            }
            set
            {
                _s1 = value;
            }
        }

        public double C1
        {
            get
            {
                return _c1;
            }
            set
            {
                _c1 = value;
            }
        }

        public Point P2
        {
            get
            {
                return _p2;
            }
            set
            {
                _p2 = value;
            }
        }

        public Size S2
        {
            get
            {
                return _s2;
            }
            set
            {
                _s2 = value;
            }
        }

        public double C2
        {
            get
            {
                return _c2;
            }
            set
            {
                _c2 = value;
            }
        }

        public Point P3
        {
            get
            {
                return _p3;
            }
            set
            {
                _p3 = value;
            }
        }

        public Size S3
        {
            get
            {
                return _s3;
            }
            set
            {
                _s3 = value;
            }
        }

        public double C3
        {
            get
            {
                return _c3;
            }
            set
            {
                _c3 = value;
            }
        }

        public Point P4
        {
            get
            {
                return _p4;
            }
            set
            {
                _p4 = value;
            }
        }

        public Size S4
        {
            get
            {
                return _s4;
            }
            set
            {
                _s4 = value;
            }
        }

        public double C4
        {
            get
            {
                return _c4;
            }
            set
            {
                _c4 = value;
            }
        }
    }
}
