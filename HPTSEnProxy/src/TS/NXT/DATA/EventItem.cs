using System;
using System.Drawing;
using IXVEVO.TALSALIA.MS.USER32;
using IXVEVO.TALSALIA.TS.SRV;
using IXVEVO.TALSALIA.TS.USR.RST;
using static IXVEVO.TALSALIA.MS.USER32.WINUSER;

namespace IXVEVO.TALSALIA.TS.NXT.DATA
{
    public class EventItem
    {
        const int _max = 65535;
        const double _w = 0;

        private DateTime _received;
        public EventItemQuad Quad
        {
            get
            {
                return _quad;
            }
        }

        private MOUSEEVENTF _firstsubstate;
        private Point _firstpoint;
        private Size _firstsize;
        private double _camera1scale = 1;
        private double _camera2scale = 1;

        private MOUSEEVENTF _secondsubstate;
        private Point _secondpoint;
        private Size _secondsize;

        private EventItemQuad _quad;

        public EventItem(IXVEVO.TALSALIA.TS.SRV.MultisInfo input)
        {
            _received = DateTime.Now;

            _firstsubstate = (MOUSEEVENTF)input.touchevent1;
            _firstpoint = input.hotspot1;
            _firstsize = new Size(input.hotsize1);

            _secondsubstate = (MOUSEEVENTF)input.touchevent2;
            _secondpoint = input.hotspot2;
            _secondsize = new Size(input.hotsize2);

            _quad = new EventItemQuad();
            InitQuad();
            SizeQuad();
            SortQuad();
        }
        private void InitQuad()
        {
            if (!HasTwo())
            {
                _quad.O = 1;
                _quad.T = 0;
                _quad.C1 = _quad.C2 = _quad.C3 = _quad.C4 = 0.25;
                _quad.P1 = _quad.P2 = _quad.P3 = _quad.P4 = _firstpoint;
            }
            else
            {
                Point a = _firstpoint;
                Point b = _secondpoint;

                Point x12 = _firstpoint;
                Point x34 = _secondpoint;

                double B = _max;
                double x1 = a.X;
                double y1 = a.Y;
                double x2 = b.X;
                double y2 = b.Y;

                if (x1 != 0 && x2 != B)
                {
                    #region 12
                    Vector n12 = new Vector
                    {
                        X = y1 / x1,
                        Y = -1
                    };
                    Vector n34 = new Vector
                    {
                        X = y2 / (B - x2),
                        Y = 1
                    };

                    double Dn = Vector.Determinant(n12, n34);
                    if (Dn != 0)
                    {

                        Vector m12 = new Vector
                        {
                            X = 0,
                            Y = -1
                        };
                        Vector m34 = new Vector
                        {
                            X = B * n34.X,
                            Y = 1
                        };

                        double Dxn = Vector.Determinant(m12, m34);

                        Vector t12 = new Vector
                        {
                            X = n12.X,
                            Y = m12.X
                        };
                        Vector t34 = new Vector
                        {
                            X = n34.X,
                            Y = m34.X
                        };

                        double DnTn = Vector.Determinant(t12, t34);


                        x12 = new Point((int)(Dxn / Dn), (int)(DnTn / Dn));
                    }
                    #endregion
                }


                if (x2 != 0 && x1 != B)
                {
                    #region 34
                    Vector n34 = new Vector
                    {
                        X = y2 / x2,
                        Y = -1
                    };
                    Vector n12 = new Vector
                    {
                        X = y1 / (B - x1),
                        Y = 1
                    };
                    double Dn = Vector.Determinant(n34, n12);
                    if (Dn != 0)
                    {

                        Vector m34 = new Vector
                        {
                            X = 0,
                            Y = -1
                        };

                        Vector m12 = new Vector
                        {
                            X = B * n12.X,
                            Y = 1
                        };

                        double Dxn = Vector.Determinant(m34, m12);

                        Vector t34 = new Vector
                        {
                            X = n34.X,
                            Y = m34.X
                        };

                        Vector t12 = new Vector
                        {
                            X = n12.X,
                            Y = m12.X
                        };

                        double DnTn = Vector.Determinant(t34, t12);

                        x34 = new Point((int)(Dxn / Dn), (int)(DnTn / Dn));
                    }
                    #endregion
                }

                if (a.X == b.X)
                {
                    if (a.Y <= b.Y)
                    {
                        _quad.P1 = a;
                        _quad.P3 = b;
                    }
                    else
                    {
                        _quad.P1 = b;
                        _quad.P3 = a;
                    }
                }
                else if (x12.X == x34.X)
                {
                    if (x12.Y <= x34.Y)
                    {
                        _quad.P1 = x12;
                        _quad.P3 = x34;
                    }
                    else
                    {
                        _quad.P1 = x34;
                        _quad.P3 = x12;
                    }
                }
                else if ((double)Math.Abs(b.Y - a.Y) / Math.Abs(b.X - a.X) >= (double)Math.Abs(x34.Y - x12.Y) / Math.Abs(x34.X - x12.X))
                {
                    if (a.Y <= b.Y)
                    {
                        _quad.P1 = a;
                        _quad.P3 = b;
                    }
                    else
                    {
                        _quad.P1 = b;
                        _quad.P3 = a;
                    }
                }
                else
                {
                    if (x12.Y <= x34.Y)
                    {
                        _quad.P1 = x12;
                        _quad.P3 = x34;
                    }
                    else
                    {
                        _quad.P1 = x34;
                        _quad.P3 = x12;
                    }
                }

                if (a.Y == b.Y)
                {
                    if (a.X <= b.X)
                    {
                        _quad.P2 = a;
                        _quad.P4 = b;
                    }
                    else
                    {
                        _quad.P2 = b;
                        _quad.P4 = a;
                    }
                }
                else if (x12.Y == x34.Y)
                {
                    if (x12.X <= x34.X)
                    {
                        _quad.P2 = x12;
                        _quad.P4 = x34;
                    }
                    else
                    {
                        _quad.P2 = x34;
                        _quad.P4 = x12;
                    }
                }
                else if ((double)Math.Abs(b.X - a.X) / Math.Abs(b.Y - a.Y) >= (double)Math.Abs(x34.X - x12.X) / Math.Abs(x34.Y - x12.Y))
                {
                    if (a.X <= b.X)
                    {
                        _quad.P2 = a;
                        _quad.P4 = b;
                    }
                    else
                    {
                        _quad.P2 = b;
                        _quad.P4 = a;
                    }
                }
                else
                {
                    if (x12.X <= x34.X)
                    {
                        _quad.P2 = x12;
                        _quad.P4 = x34;
                    }
                    else
                    {
                        _quad.P2 = x34;
                        _quad.P4 = x12;
                    }
                }

                if (_quad.P1.X < _w || _quad.P1.X > _max || _quad.P1.Y < _w || _quad.P1.Y > _max
                    || _quad.P3.X < _w || _quad.P3.X > _max || _quad.P3.Y < _w || _quad.P3.Y > _max)
                {
                    _quad.C1 = _quad.C3 = _w;
                    _quad.C2 = _quad.C4 = 1;
                }
                else if (_quad.P2.X < _w || _quad.P2.X > _max || _quad.P2.Y < _w || _quad.P2.Y > _max
                    || _quad.P4.X < _w || _quad.P4.X > _max || _quad.P4.Y < _w || _quad.P4.Y > _max)
                {
                    _quad.C2 = _quad.C4 = _w;
                    _quad.C1 = _quad.C3 = 1;
                }
                else
                {
                    _quad.C1 = _quad.C2 = _quad.C3 = _quad.C4 = 1.0 / 2.0;
                }
            }

            if (_firstpoint == _quad.P1)
            {
                _quad.O = 1;
            }
            else if (_firstpoint == _quad.P2)
            {
                _quad.O = 2;
            }
            else if (_firstpoint == _quad.P3)
            {
                _quad.O = 3;
            }
            else if (_firstpoint == _quad.P4)
            {
                _quad.O = 4;
            }
            // else this is no TOPL, TOPR, BOTL, BOTR.

            if (_secondpoint == _quad.P1)
            {
                _quad.T = 1;
            }
            else if (_secondpoint == _quad.P2)
            {
                _quad.T = 2;
            }
            else if (_secondpoint == _quad.P3)
            {
                _quad.T = 3;
            }
            else if (_secondpoint == _quad.P4)
            {
                _quad.T = 4;
            }

        }

        private void SizeQuad()
        {
            double beta = Math.PI / 4;

            if (_quad.T == 0)
            {
                double alpha1 = 2 * Math.Sin(beta * (_firstsize.Width * _camera1scale / _max));
                double alpha2 = 2 * Math.Sin(beta * (_firstsize.Height * _camera2scale / _max));

                Vector z1 = new Vector
                {
                    X = _quad.P1.X,
                    Y = _quad.P1.Y
                };

                Vector z2 = new Vector
                {
                    X = _max - _quad.P1.X,
                    Y = _quad.P1.Y
                };

                _quad.S1 = new Size((int)(z1.Length * alpha1), (int)(z2.Length * alpha2));
                _quad.S2 = _quad.S1;
                _quad.S3 = _quad.S1;
                _quad.S4 = _quad.S1;

            }
            else
            {
                double alpha1 = 2 * Math.Sin(beta * (_firstsize.Width * _camera1scale / _max));
                double alpha2 = 2 * Math.Sin(beta * (_firstsize.Height * _camera2scale / _max));
                double alpha3 = 2 * Math.Sin(beta * (_secondsize.Width * _camera1scale / _max));
                double alpha4 = 2 * Math.Sin(beta * (_secondsize.Height * _camera2scale / _max));

                Vector z1 = new Vector
                {
                    X = _quad.P1.X,
                    Y = _quad.P1.Y
                };

                Vector z2 = new Vector
                {
                    X = _max - _quad.P1.X,
                    Y = _quad.P1.Y
                };

                Vector z3 = new Vector
                {
                    X = _quad.P2.X,
                    Y = _quad.P2.Y
                };

                Vector z4 = new Vector
                {
                    X = _max - _quad.P2.X,
                    Y = _quad.P2.Y
                };

                Vector z5 = new Vector
                {
                    X = _quad.P3.X,
                    Y = _quad.P3.Y
                };

                Vector z6 = new Vector
                {
                    X = _max - _quad.P3.X,
                    Y = _quad.P3.Y
                };

                Vector z7 = new Vector
                {
                    X = _quad.P4.X,
                    Y = _quad.P4.Y
                };

                Vector z8 = new Vector
                {
                    X = _max - _quad.P4.X,
                    Y = _quad.P4.Y
                };

                if (_quad.O == 1)
                {
                    _quad.S1 = new Size((int)(z1.Length * alpha1), (int)(z2.Length * alpha2));
                    _quad.S2 = new Size((int)(z3.Length * alpha3), (int)(z4.Length * alpha2));
                    _quad.S3 = new Size((int)(z5.Length * alpha3), (int)(z6.Length * alpha4));
                    _quad.S4 = new Size((int)(z7.Length * alpha1), (int)(z8.Length * alpha4));
                }
                else if (_quad.O == 2)
                {
                    _quad.S1 = new Size((int)(z1.Length * alpha3), (int)(z2.Length * alpha2));
                    _quad.S2 = new Size((int)(z3.Length * alpha1), (int)(z4.Length * alpha2));
                    _quad.S3 = new Size((int)(z5.Length * alpha1), (int)(z6.Length * alpha4));
                    _quad.S4 = new Size((int)(z7.Length * alpha3), (int)(z8.Length * alpha4));
                }
                else if (_quad.O == 3)
                {
                    _quad.S1 = new Size((int)(z1.Length * alpha3), (int)(z2.Length * alpha4));
                    _quad.S2 = new Size((int)(z3.Length * alpha1), (int)(z4.Length * alpha4));
                    _quad.S3 = new Size((int)(z5.Length * alpha1), (int)(z6.Length * alpha2));
                    _quad.S4 = new Size((int)(z7.Length * alpha3), (int)(z8.Length * alpha2));
                }
                else if (_quad.O == 4)
                {
                    _quad.S1 = new Size((int)(z1.Length * alpha1), (int)(z2.Length * alpha4));
                    _quad.S2 = new Size((int)(z3.Length * alpha3), (int)(z4.Length * alpha4));
                    _quad.S3 = new Size((int)(z5.Length * alpha3), (int)(z6.Length * alpha2));
                    _quad.S4 = new Size((int)(z7.Length * alpha1), (int)(z8.Length * alpha2));
                }
            }
        }

        private void SortQuad()
        {
            if (_quad.T == 0)
            {
                return;
            }

            if (_quad.C1 == _quad.C2 && _quad.C1 == _quad.C3 && _quad.C1 == _quad.C4)
            {

                double l1 = (double)_quad.S1.Width + _quad.S1.Height;
                double l2 = (double)_quad.S2.Width + _quad.S2.Height;
                double l3 = (double)_quad.S3.Width + _quad.S3.Height;
                double l4 = (double)_quad.S4.Width + _quad.S4.Height;
                double l0 = (l1 + l2 + l3 + l4) / 4;
                double d1 = Math.Abs(l1 - l0);
                double d2 = Math.Abs(l2 - l0);
                double d3 = Math.Abs(l3 - l0);
                double d4 = Math.Abs(l4 - l0);
                double sizeW = (d1 + d3) / 2;
                double sizeH = (d2 + d4) / 2;

                double f1 = (double)_quad.S1.Width - _quad.S1.Height;
                double f2 = (double)_quad.S2.Width - _quad.S2.Height;
                double f3 = (double)_quad.S3.Width - _quad.S3.Height;
                double f4 = (double)_quad.S4.Width - _quad.S4.Height;
                double shapeW = Math.Abs(f1 - f3);
                double shapeH = Math.Abs(f2 - f4);

                double shapeRatio = shapeW + sizeW;
                double sizeRatio = sizeH + shapeH;
                double sh = sizeRatio / (shapeRatio + sizeRatio);
                double sz = shapeRatio / (shapeRatio + sizeRatio);

                double col = _w;

                double yip = 1;

                if (_quad.O == 1 || _quad.O == 3 || _quad.T == 1 || _quad.T == 3)
                {
                    col = 1;
                    yip = _w;
                }
                double c1 = 1 * sh + _w * col;
                double c2 = 1 * sz + _w * yip;
                _quad.C1 = c1;
                _quad.C2 = c2;

                _quad.C3 = c1;
                _quad.C4 = c2;
            }
        }

        public bool HasTwo()
        {
            return _secondsubstate != MOUSEEVENTF.MOUSEEVENTF_ABSOLUTE;
        }

        public bool IsNone()
        {
            // no point input
            return (_firstsubstate & MOUSEEVENTF.MOUSEEVENTF_LEFTUP) == MOUSEEVENTF.MOUSEEVENTF_LEFTUP;

        }

        public bool IsOne()
        {
            return !IsNone() && !IsTwo();
        }

        public bool IsTwo()
        {
            return !IsNone() && HasTwo() && !((_secondsubstate & MOUSEEVENTF.MOUSEEVENTF_LEFTUP) == MOUSEEVENTF.MOUSEEVENTF_LEFTUP); // two begin
        }


        public Point PointA()
        {
            if (_quad.C1 > _quad.C2)
            {
                return _quad.P1;
            }
            return _quad.P2;
        }

        public Point PointB()
        {
            if (_quad.C1 > _quad.C2)
            {
                return _quad.P3;
            }
            return _quad.P4;
        }

        public DateTime Time()
        {
            return _received;
        }
    }
}
