/*
 * Turns a stream of multi-touch frames into discrete touch gestures. Each CheckInput call wraps a
 * frame in an EventItem and debounces it: a one- or two-finger frame must repeat for more than
 * _drop consecutive frames before it counts. The settled frame then advances a small state machine
 * whose fields persist between calls, so one instance must see one source's frames in order. A
 * one-finger contact becomes OneDown only after it leaves a drag region or outlasts a dwell time.
 * Once a gesture is down, later frames yield move and up events, and a missing finger is rebuilt
 * from the previous touch.
 */
using System;
using System.Linq;
using System.Drawing;

using IXVEVO.TALSALIA.TS.SRV;
using IXVEVO.TALSALIA.TS.USR.RST;

namespace IXVEVO.TALSALIA.TS.NXT.DATA
{
    public class EventCollector
    {
        private static readonly double _max = 0xffff;
        /// <summary>
        /// Hidden so every instance gets its tolerance, drag size and dwell time from the public
        /// constructor.
        /// </summary>
        private EventCollector() { }

        /// <summary>
        /// With a value of N, a finger-count change must persist for N+1 consecutive frames before
        /// it is acted on; 0 acts on the first frame.
        /// </summary>
        private uint _drop;                 // 跳变容忍度
        /// <summary>
        /// Per-side extent of the hold region around the first contact, scaled with _max before
        /// use.
        /// </summary>
        private Size _drag;                 // 拖动范围
        /// <summary>
        /// Added to the frame time of the first settled contact to give _time.
        /// </summary>
        private TimeSpan _duration;         // 停留时间

        // 当前状态下连续帧计数
        private uint _one;
        /// <summary>
        /// At most one of _one and _two is nonzero, since each branch clears the other counter.
        /// </summary>
        private uint _two;
        /// <summary>
        /// _inone and _intwo are never both true: each is set only while the other is false, so
        /// together they select the current gesture mode.
        /// </summary>
        private bool _inone;
        private bool _intwo;

        // 处于两指状态下最新的点
        private Touch _touchone;
        /// <summary>
        /// Last emitted two-finger touch; its A-to-B offset is used to rebuild a missing finger.
        /// </summary>
        private Touch _touchtwo;

        // 处于开始状态下放置区域
        private Rectangle _rect;
        /// <summary>
        /// Deadline after which a contact still held inside _rect becomes OneDown.
        /// </summary>
        private DateTime _time;

        public EventCollector(uint drop, Size drag, TimeSpan duration)
        {
            _drop = drop;
            _drag = drag;
            _duration = duration;
        }

        /// <summary>
        /// 检查新的帧，生成响应拖动信号
        /// </summary>
        public Touch CheckInput(MultisInfo input)
        {
            // Stays null while a frame is being debounced, when a hold starts and while a hold is
            // still waiting, so callers must handle a null result.
            Touch touch = null;

            EventItem ev = new EventItem(input);

            if (null != ev)
            {
                bool settled = false;

                // 跳变纠偏
                if (ev.IsOne())
                {
                    // A one-finger frame breaks any run of two-finger frames.
                    _two = 0;
                    // With _drop 2, consecutive frames raise _one to 1, then 2, and the third
                    // frame settles.
                    if (_one < _drop)
                    {
                        _one++;
                    }
                    else
                    {
                        settled = true;
                    }
                }
                else if (ev.IsTwo())
                {
                    _one = 0;
                    if (_two < _drop)
                    {
                        _two++;
                    }
                    else
                    {
                        settled = true;
                    }
                }
                else
                {
                    // Frames that match neither count reset both runs and settle at once, without
                    // debouncing.
                    _one = 0;
                    _two = 0;
                    settled = true;
                }

                // Active gestures are checked first, so an ongoing one- or two-finger gesture
                // consumes every settled frame until its release.
                if (settled)
                {
                    #region 拖动与释放
                    // 处于单指和双指状态为真
                    if (_inone)
                    {
                        touch = new Touch();
                        if (ev.IsNone())
                        {
                            // 释放
                            if (!ev.HasTwo())
                            {
                                touch.PointA = ev.PointA();
                            }
                            else
                            {
                                // With two points present, the one nearer the last emitted point
                                // is kept, and ties go to PointA.
                                Vector vp = new Vector { X = _touchone.PointA.X, Y = _touchone.PointA.Y };
                                Vector pa = new Vector { X = ev.PointA().X, Y = ev.PointA().Y };
                                Vector pb = new Vector { X = ev.PointB().X, Y = ev.PointB().Y };

                                if ((vp - pa).Length <= (vp - pb).Length)
                                {
                                    touch.PointA = ev.PointA();
                                }
                                else
                                {
                                    touch.PointA = ev.PointB();
                                }
                            }
                            touch.Action = TouchEvent.OneUp;
                            _inone = false;
                        }
                        else
                        {
                            // 拖动
                            if (!ev.HasTwo())
                            {
                                touch.PointA = ev.PointA();
                            }
                            else
                            {
                                // Same nearest-point choice as on release; the chosen point
                                // becomes the reference for the next frame.
                                Vector vp = new Vector { X = _touchone.PointA.X, Y = _touchone.PointA.Y };
                                Vector pa = new Vector { X = ev.PointA().X, Y = ev.PointA().Y };
                                Vector pb = new Vector { X = ev.PointB().X, Y = ev.PointB().Y };

                                if ((vp - pa).Length <= (vp - pb).Length)
                                {
                                    touch.PointA = ev.PointA();
                                }
                                else
                                {
                                    touch.PointA = ev.PointB();
                                }
                            }
                            touch.Action = TouchEvent.OneMove;
                            _touchone = touch;
                        }
                        // Clearing the region makes a later one-finger contact start a fresh
                        // dwell.
                        _rect = Rectangle.Empty;
                    }
                    else if (_intwo)
                    {
                        touch = new Touch();
                        if (ev.IsNone())
                        {
                            // 释放
                            if (ev.HasTwo())
                            {
                                touch.PointA = ev.PointA();
                                touch.PointB = ev.PointB();
                            }
                            else
                            {
                                // Only one point is left, so it is matched to the nearer saved
                                // finger and the other is placed at the saved offset. E.g. saved A
                                // (100,100) and B (200,150) give vd (100,50); a new point
                                // (110,105) is nearer A, so B becomes (210,155).
                                Vector vp = new Vector { X = ev.PointA().X, Y = ev.PointA().Y };
                                Vector pa = new Vector { X = _touchtwo.PointA.X, Y = _touchtwo.PointA.Y };
                                Vector pb = new Vector { X = _touchtwo.PointB.X, Y = _touchtwo.PointB.Y };
                                Vector vd = pb - pa;

                                if ((vp - pa).Length <= (vp - pb).Length)
                                {
                                    touch.PointA = ev.PointA();
                                    touch.PointB = new Point((int)(vp.X + vd.X), (int)(vp.Y + vd.Y));
                                }
                                else
                                {
                                    // The new point is nearer the old B, so it becomes B and A is
                                    // set back by vd; the int casts truncate toward zero.
                                    touch.PointA = new Point((int)(vp.X - vd.X), (int)(vp.Y - vd.Y));
                                    touch.PointB = ev.PointA();
                                }
                            }
                            touch.Action = TouchEvent.TwoUp;
                            _intwo = false;
                        }
                        else
                        {
                            // 拖动
                            if (ev.HasTwo())
                            {
                                touch.PointA = ev.PointA();
                                touch.PointB = ev.PointB();
                            }
                            else
                            {
                                // Same reconstruction as on release; vd is recomputed from
                                // _touchtwo on each frame, so a rebuilt finger keeps the last
                                // offset.
                                Vector vp = new Vector { X = ev.PointA().X, Y = ev.PointA().Y };
                                Vector pa = new Vector { X = _touchtwo.PointA.X, Y = _touchtwo.PointA.Y };
                                Vector pb = new Vector { X = _touchtwo.PointB.X, Y = _touchtwo.PointB.Y };
                                Vector vd = pb - pa;

                                if ((vp - pa).Length <= (vp - pb).Length)
                                {
                                    touch.PointA = ev.PointA();
                                    touch.PointB = new Point((int)(vp.X + vd.X), (int)(vp.Y + vd.Y));
                                }
                                else
                                {
                                    touch.PointA = new Point((int)(vp.X - vd.X), (int)(vp.Y - vd.Y));
                                    touch.PointB = ev.PointA();
                                }
                            }
                            touch.Action = TouchEvent.TwoMove;
                            _touchtwo = touch;
                        }
                        _rect = Rectangle.Empty;
                    }
                    #endregion
                    // 单指短按
                    else if (ev.IsNone())
                    {
                        // A release reached with no gesture active becomes a click; for one finger
                        // this covers a contact lifted inside _rect before _time.
                        touch = new Touch();
                        if (ev.HasTwo())
                        {
                            touch.PointA = ev.PointA();
                            touch.PointB = ev.PointB();
                            touch.Action = TouchEvent.TwoClick;
                        }
                        else
                        {
                            touch.PointA = ev.PointA();
                            touch.Action = TouchEvent.OneClick;
                        }
                        _rect = Rectangle.Empty;
                    }
                    // 双指短按
                    else if (ev.IsTwo())
                    {
                        // A settled two-finger frame starts a two-finger gesture at once, without
                        // any dwell.
                        touch = new Touch();
                        touch.PointA = ev.PointA();
                        touch.PointB = ev.PointB();
                        touch.Action = TouchEvent.TwoDown;
                        _touchtwo = touch;
                        _intwo = true;
                        _rect = Rectangle.Empty;
                    }
                    else if (_rect.IsEmpty)
                    {
                        // 判断区域并初始化为空
                        _rect.Location = ev.PointA();

                        // Scales the drag size by the primary screen size: a drag width of 20 on a
                        // 1920-wide screen gives 65535*20/1920 = 682.
                        int wd = (int)(_max * _drag.Width / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width);
                        int hi = (int)(_max * _drag.Height / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                        Size sz = new Size(wd, hi);
                        // Inflate grows each side by sz, so with wd 682 and a contact at X 1000
                        // the region spans X 318 to 1682.
                        _rect.Inflate(sz);

                        // No touch is returned for this frame; the following settled frames test
                        // the deadline and the region.
                        _time = ev.Time() + _duration;
                    }
                    else if (DateTime.Now > _time || !_rect.Contains(ev.PointA()))
                    {
                        // Fires on the first frame past the deadline or the first frame outside
                        // the region, where Contains excludes the right and bottom edges;
                        // otherwise null is returned and the wait continues.
                        touch = new Touch();
                        touch.PointA = ev.PointA();
                        touch.Action = TouchEvent.OneDown;
                        _touchone = touch;
                        _inone = true;
                        _rect = Rectangle.Empty;
                    }
                }
            }

            return touch;
        }
    }
}
