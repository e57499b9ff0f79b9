using System;
using static IXVEVO.TALSALIA.MS.USER32.WINUSER;
using System.Drawing;

namespace IXVEVO.TALSALIA.TS.NXT.DATA
{
    public class Touch
    {
        private TouchEvent _action;
        private Point _pointa;
        private Point _pointb;


        public TouchEvent Action
        {
            get
            {
                return _action;
            }
            set 
            {
                _action = value;
            }
        }

        public Point PointA
        {
            get
            {
                return _pointa;
            }
            set
            {
                _pointa = value;
            }
        }

        public Point PointB
        {
            get
            {
                return _pointb;
            }
            set
            {
                _pointb = value;
            }
        }
    }
}
