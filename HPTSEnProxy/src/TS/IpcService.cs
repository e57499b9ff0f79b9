/*
 * Turns touch reports that arrive as XML messages into Windows input, and keeps a link to a server
 * that is polled until it answers. One-finger events become absolute mouse input sent with
 * SendInput, and only in mouse mode. Two-finger events become custom messages posted to the
 * foreground window, and are also reported to OnMultiTouch listeners. Init must run first, because
 * it creates _events and _pollTimer, which ProcessMultiInfo, PollConn and Uninit use. The twodown
 * flag and the recorded down window are shared by the handlers, so a two-finger contact blocks
 * one-finger events and its up message is paired with its down.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.TALSALIA.MS.USER32;
using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.NXT.DATA;

namespace IXVEVO.TALSALIA.TS
{
    internal class IpcService : BaseIpc2
    {
        /// <summary>
        /// Raised with the new connection state, and only when that state actually changes.
        /// </summary>
        public delegate void Status(bool bStat);
        public event Status onStatusChange;

        /// <summary>
        /// Read again on every processed touch, so a change in the system button setting takes
        /// effect on the next event.
        /// </summary>
        private bool MouseButtonSwapped = false;
        private bool srvConnected = false;


        /// <summary>
        /// Created in Init with a 5000 ms interval; each tick retries the connection, and the timer
        /// stops only after a ping succeeds.
        /// </summary>
        private System.Windows.Forms.Timer _pollTimer;
        /// <summary>
        /// Turns each MultisInfo into a Touch, or into null when no event is produced yet.
        /// </summary>
        private NXT.DATA.EventCollector _events = null;
        /// <summary>
        /// The most recent accepted report; it is also handed to OnMultiTouch listeners.
        /// </summary>
        private SRV.MultisInfo _lastinput;
        private USR.COffset _offset;
        /// <summary>
        /// Set by TwoDown and cleared by TwoUp; while it is set, one-finger events are dropped even
        /// in mouse mode.
        /// </summary>
        private bool twodown = false;
        /// <summary>
        /// The window that received the last two-finger down. OnTwoUp sends its up message here and
        /// then resets it to a zero handle, so the up reaches the same window even if focus has
        /// moved.
        /// </summary>
        private HandleRef _lastWndTouchDown = new HandleRef();

        /// <summary>
        /// The client coordinates at two-finger down, reused for the matching up message.
        /// </summary>
        private WINUSER.POINT _lastWndTouchDownPoint1 = new WINUSER.POINT();
        private WINUSER.POINT _lastWndTouchDownPoint2 = new WINUSER.POINT();

        private bool canTransmit;

        public IpcService()
        {
            this.CanTransmit = true;
        }

        public bool SrvConnected
        {
            set
            {
                if (this.srvConnected != value)
                {
                    this.srvConnected = value;
                    if (null != this.onStatusChange)
                    {
                        this.onStatusChange(this.srvConnected);
                    }
                }
            }

            // When disconnected, reading pings the server and stores the result through the
            // setter, so a read can send a message and raise onStatusChange. When connected, it
            // returns the cached true without checking.
            get
            {
                if (!this.srvConnected)
                {
                    this.SrvConnected = PingServer();
                }
                return this.srvConnected;
            }
        }

        /// <summary>
        /// Creates the collector and timer, opens the local endpoint, hooks sendDelegate to
        /// OnRemoteMessage and connects to the server. It returns false if the local or the remote
        /// step fails. The timer is created before either step, so Uninit still works after a
        /// failure.
        /// </summary>
        internal bool Init(Transaction.SendDelegate sendDelegate)
        {
            System.Guid adminGuid = new System.Guid(SRV.Prop.adminportname);
            string uri = SRV.Prop.adminObjectUri;
            this._events = new NXT.DATA.EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(500));

            this._pollTimer = new System.Windows.Forms.Timer();
            this._pollTimer.Interval = 5000;
            this._pollTimer.Tick += new EventHandler(this._pollTimer_Tick);

            if (this.CreateLocal(adminGuid, uri))
            {
                if (null != sendDelegate)
                {
                    this.OnRemoteMessage += sendDelegate;
                }

                System.Guid remote = new System.Guid(SRV.Prop.serverPortName);
                if (null != this.ConnectRemote(remote, SRV.Prop.serverObjectUri))
                {
                    // Starts polling instead of pinging here; the first ping comes on the first
                    // tick, or earlier if SrvConnected is read.
                    this.PollConn();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Must follow Init, or _pollTimer is null. Removing a new EventHandler works because
        /// delegates with the same target and method compare equal.
        /// </summary>
        internal void Uninit()
        {
            if (this._pollTimer.Enabled)
            {
                this._pollTimer.Stop();
            }
            this._pollTimer.Tick -= new EventHandler(this._pollTimer_Tick);
            this._pollTimer.Dispose();
        }

        /// <summary>
        /// Reconnects on every tick. If ConnectRemote returns null, nothing changes and the timer
        /// keeps running. A failed ping sets the state to false and polling goes on.
        /// </summary>
        private void _pollTimer_Tick(object sender, EventArgs e)
        {
            System.Guid remote = new System.Guid(SRV.Prop.serverPortName);
            if (null != this.ConnectRemote(remote, SRV.Prop.serverObjectUri))
            {
                if (this.PingServer())
                {
                    this._pollTimer.Stop();

                    this.SrvConnected = true;
                }
                else
                {
                    this.SrvConnected = false;
                }
            }
        }
        /// <summary>
        /// Deserializes the message and accepts it only when its typeguid matches the expected one.
        /// It returns true for any accepted report, even when no touch event comes of it, and
        /// returns false for unparsable or foreign messages.
        /// </summary>
        internal bool ProcessMultiInfo(string message, ushort curMode)
        {
            SRV.MultisInfo multi = Utility.ConvertToObject<SRV.MultisInfo>(message);
            if (null != multi)
            {
                if (multi.typeguid.Equals(new Guid(SRV.Prop.multisinfoguidstring)))
                {
                    this._lastinput = multi;
                    this.ProcessLastInput(curMode);
                    return true;
                }
            }

            return false;
        }

        public USR.COffset Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
        /// <summary>
        /// curMode is cut to its low byte before the cast to MODE. On TwoDown, OnTwoDown runs
        /// before UpdateMultiTouch so listeners see the new window. On TwoUp, OnTwoUp clears the
        /// recorded window and listeners then receive MultiCursorInfo.Empty.
        /// </summary>
        private void ProcessLastInput(ushort curMode)
        {
            Touch touch = this.ApplyCalibration(this._events.CheckInput(this._lastinput));
            if (null != touch)
            {
                this.MouseButtonSwapped = WINUSER.IsMouseButtonSwapped();
                USR.CMN_DEFS.PACKET_DATA.REPORT.MODE tmpMode = (USR.CMN_DEFS.PACKET_DATA.REPORT.MODE)(byte)curMode;
                switch (touch.Action)
                {
                    case TouchEvent.OneClick:
                        if (tmpMode == USR.CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE && !this.twodown)
                        {
                            this.OnOneClick(touch);
                        }
                        break;
                    case TouchEvent.OneDown:
                        if (tmpMode == USR.CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE && !this.twodown)
                        {
                            this.OnOneDown(touch);
                        }
                        break;
                    case TouchEvent.OneMove:
                        if (tmpMode == USR.CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE && !this.twodown)
                        {
                            OnOneMove(touch);
                        }
                        break;
                    case TouchEvent.OneUp:
                        if (tmpMode == USR.CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE && !this.twodown)
                        {
                            this.OnOneUp(touch);
                        }
                        break;
                    case TouchEvent.TwoClick:
                        OnTwoClick(touch);
                        break;
                    case TouchEvent.TwoDown:
                        this.twodown = true;
                        this.OnTwoDown(touch);
                        this.UpdateMultiTouch(touch);
                        break;
                    case TouchEvent.TwoMove:
                        OnTwoMove(touch);
                        this.UpdateMultiTouch(touch);
                        break;
                    case TouchEvent.TwoUp:
                        this.twodown = false;
                        this.OnTwoUp(touch);
                        this.UpdateMultiTouch(null);
                        break;
                }
            }
        }
        /// <summary>
        /// Applies x' = slope*x + intercept on each axis, truncated toward zero. For example, slope
        /// 1.02, intercept -100 and x 30000 give 30500. Nothing is changed when either slope is
        /// zero. The Touch is changed in place and the same object is returned.
        /// </summary>
        private Touch ApplyCalibration(Touch touch)
        {
            if (null == touch)
            {
                return touch;
            }
            switch (touch.Action)
            {
                case TouchEvent.OneDown:
                case TouchEvent.OneMove:
                case TouchEvent.OneUp:
                case TouchEvent.OneClick:
                    if (0 != Offset.XProp.slope && 0 != Offset.YProp.slope)
                    {
                        Point ptemp = new Point();
                        ptemp.X = (int)(Offset.XProp.slope * touch.PointA.X + Offset.XProp.intercept);
                        ptemp.Y = (int)(Offset.YProp.slope * touch.PointA.Y + Offset.YProp.intercept);
                        // Point is a value type, so the adjusted copy must be assigned back.
                        touch.PointA = ptemp;
                    }
                    break;
                case TouchEvent.TwoClick:
                case TouchEvent.TwoDown:
                case TouchEvent.TwoMove:
                case TouchEvent.TwoUp:
                    if (0 != Offset.XProp.slope && 0 != Offset.YProp.slope)
                    {
                        Point ptemp = new Point();
                        ptemp.X = (int)(Offset.XProp.slope * touch.PointA.X + Offset.XProp.intercept);
                        ptemp.Y = (int)(Offset.YProp.slope * touch.PointA.Y + Offset.YProp.intercept);
                        touch.PointA = ptemp;
                        ptemp.X = (int)(Offset.XProp.slope * touch.PointB.X + Offset.XProp.intercept);
                        ptemp.Y = (int)(Offset.YProp.slope * touch.PointB.Y + Offset.YProp.intercept);
                        touch.PointB = ptemp;
                    }
                    break;
                default:
                    break;
            }
            return touch;
        }

        /// <summary>
        /// Builds three inputs that all move to the point: a plain move, a move with button down,
        /// and a move with button up. They go in one SendInput call, so the sequence is not mixed
        /// with other input. Absolute coordinates use the 0–65535 range, which the two-finger
        /// handlers also assume.
        /// </summary>
        private void OnOneClick(Touch touch)
        {
            WINUSER.INPUT[] Inputs = new WINUSER.INPUT[3];
            Inputs[0].type = Inputs[1].type = Inputs[2].type = (UInt32)WINUSER.InputType.INPUT_MOUSE;

            Inputs[0].mi.dx = Inputs[1].mi.dx = Inputs[2].mi.dx = touch.PointA.X;
            Inputs[0].mi.dy = Inputs[1].mi.dy = Inputs[2].mi.dy = touch.PointA.Y;
            Inputs[0].mi.dwFlags = Inputs[1].mi.dwFlags = Inputs[2].mi.dwFlags
                = (UInt32)(WINUSER.MOUSEEVENTF.MOUSEEVENTF_ABSOLUTE | WINUSER.MOUSEEVENTF.MOUSEEVENTF_MOVE);

            Inputs[0].mi.dwExtraInfo = Inputs[1].mi.dwExtraInfo = Inputs[2].mi.dwExtraInfo = UIntPtr.Zero;

            // When the system reports swapped buttons, right-button flags are sent in place of
            // left ones.
            if (this.MouseButtonSwapped)
            {
                Inputs[1].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_RIGHTDOWN;
                Inputs[2].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_RIGHTUP;
            }
            else
            {
                Inputs[1].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_LEFTDOWN;
                Inputs[2].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_LEFTUP;
            }
            WINUSER.SendInput(3, Inputs, Marshal.SizeOf(Inputs[0]));
        }
        /// <summary>
        /// Sends a move and then a move with button down, so the press lands at the touch point.
        /// </summary>
        private void OnOneDown(Touch touch)
        {
            WINUSER.INPUT[] Inputs = new WINUSER.INPUT[2];
            Inputs[0].type = Inputs[1].type = (UInt32)WINUSER.InputType.INPUT_MOUSE;

            Inputs[0].mi.dx = Inputs[1].mi.dx = touch.PointA.X;
            Inputs[0].mi.dy = Inputs[1].mi.dy = touch.PointA.Y;
            Inputs[0].mi.dwFlags = Inputs[1].mi.dwFlags = 
                (UInt32)(WINUSER.MOUSEEVENTF.MOUSEEVENTF_ABSOLUTE | WINUSER.MOUSEEVENTF.MOUSEEVENTF_MOVE);

            Inputs[0].mi.dwExtraInfo = Inputs[1].mi.dwExtraInfo = UIntPtr.Zero;

            if (this.MouseButtonSwapped)
            {
                Inputs[1].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_RIGHTDOWN;
            }
            else
            {
                Inputs[1].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_LEFTDOWN;
            }
            WINUSER.SendInput(2, Inputs, Marshal.SizeOf(Inputs[0]));
        }
        /// <summary>
        /// Sends one input that moves and releases, so the release lands at the final point.
        /// </summary>
        private void OnOneUp(Touch touch)
        {
            WINUSER.INPUT[] Inputs = new WINUSER.INPUT[1];
            Inputs[0].type = (UInt32)WINUSER.InputType.INPUT_MOUSE;

            Inputs[0].mi.dx = touch.PointA.X;
            Inputs[0].mi.dy = touch.PointA.Y;
            Inputs[0].mi.dwFlags = (UInt32)(WINUSER.MOUSEEVENTF.MOUSEEVENTF_ABSOLUTE | WINUSER.MOUSEEVENTF.MOUSEEVENTF_MOVE);

            Inputs[0].mi.dwExtraInfo = UIntPtr.Zero;

            if (this.MouseButtonSwapped)
            {
                Inputs[0].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_RIGHTUP;
            }
            else
            {
                Inputs[0].mi.dwFlags |= (UInt32)WINUSER.MOUSEEVENTF.MOUSEEVENTF_LEFTUP;
            }
            WINUSER.SendInput(1, Inputs, Marshal.SizeOf(Inputs[0]));
        }
        /// <summary>
        /// Sends a pure absolute move; the button state is left as it is.
        /// </summary>
        private static void OnOneMove(Touch touch)
        {
            WINUSER.INPUT[] Inputs = new WINUSER.INPUT[1];
            Inputs[0].type = (UInt32)WINUSER.InputType.INPUT_MOUSE;

            Inputs[0].mi.dx = touch.PointA.X;
            Inputs[0].mi.dy = touch.PointA.Y;
            Inputs[0].mi.dwFlags = (UInt32)(WINUSER.MOUSEEVENTF.MOUSEEVENTF_ABSOLUTE | WINUSER.MOUSEEVENTF.MOUSEEVENTF_MOVE);

            Inputs[0].mi.dwExtraInfo = UIntPtr.Zero;


            WINUSER.SendInput(1, Inputs, Marshal.SizeOf(Inputs[0]));
        }
        /// <summary>
        /// Scales both points from 0–65535 to primary-screen pixels; for example, width 1920 and X
        /// 32768 give 960. It converts them to the foreground window's client coordinates, then
        /// posts the custom down and up messages with the first point as wParam and the second as
        /// lParam. No state is recorded.
        /// </summary>
        private static void OnTwoClick(Touch touch)
        {
            HandleRef hWnd = new HandleRef(new object(), WINUSER.GetForegroundWindow());

            // The product is computed in long, so large calibrated values cannot overflow int.
            int xA = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointA.X / 65535);
            int yA = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointA.Y / 65535);
            int xB = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointB.X / 65535);
            int yB = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointB.Y / 65535);

            WINUSER.POINT ptTemp1 = new WINUSER.POINT(xA, yA);
            WINUSER.POINT ptTemp2 = new WINUSER.POINT(xB, yB);

            WINUSER.ScreenToClient(hWnd, ref ptTemp1);
            WINUSER.ScreenToClient(hWnd, ref ptTemp2);

            // Packs Y into the high 16 bits and X into the low 16 bits; for example, (100, 200)
            // gives 13107300. X is masked so a negative client X cannot spill into Y.
            Int32 lParam = ((ptTemp1.Y << 16) + (ptTemp1.X & 0xFFFF));
            Int32 rParam = ((ptTemp2.Y << 16) + (ptTemp2.X & 0xFFFF));

            WINUSER.PostMessage(hWnd, USR.Prop.RM_LBUTTONDOWN, (IntPtr)lParam, (IntPtr)rParam);
            WINUSER.PostMessage(hWnd, USR.Prop.RM_LBUTTONUP, (IntPtr)lParam, (IntPtr)rParam);
        }
        /// <summary>
        /// Same scaling and packing as OnTwoClick. It also stores the window and client points so
        /// that OnTwoUp can release in the same place.
        /// </summary>
        private void OnTwoDown(Touch touch)
        {
            HandleRef hWnd = new HandleRef(new object(), WINUSER.GetForegroundWindow());

            int xA = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointA.X / 65535);
            int yA = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointA.Y / 65535);
            int xB = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointB.X / 65535);
            int yB = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointB.Y / 65535);

            WINUSER.POINT ptTemp1 = new WINUSER.POINT(xA, yA);
            WINUSER.POINT ptTemp2 = new WINUSER.POINT(xB, yB);

            WINUSER.ScreenToClient(hWnd, ref ptTemp1);
            WINUSER.ScreenToClient(hWnd, ref ptTemp2);

            Int32 lParam = ((ptTemp1.Y << 16) + (ptTemp1.X & 0xFFFF));
            Int32 rParam = ((ptTemp2.Y << 16) + (ptTemp2.X & 0xFFFF));

            this._lastWndTouchDown = hWnd;
            this._lastWndTouchDownPoint1 = ptTemp1;
            this._lastWndTouchDownPoint2 = ptTemp2;
            WINUSER.PostMessage(hWnd, USR.Prop.RM_LBUTTONDOWN, (IntPtr)lParam, (IntPtr)rParam);
        }

        /// <summary>
        /// If a down window was recorded, the up message goes to that window with the points from
        /// the down, not the current ones, and the record is then cleared. Otherwise the current
        /// foreground window gets the up with the current points. Those current points are used
        /// only in that case.
        /// </summary>
        private void OnTwoUp(Touch touch)
        {
            HandleRef hWnd = new HandleRef(new object(), WINUSER.GetForegroundWindow());

            int xA = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointA.X / 65535);
            int yA = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointA.Y / 65535);
            int xB = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointB.X / 65535);
            int yB = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointB.Y / 65535);

            WINUSER.POINT ptTemp1 = new WINUSER.POINT(xA, yA);
            WINUSER.POINT ptTemp2 = new WINUSER.POINT(xB, yB);

            WINUSER.ScreenToClient(hWnd, ref ptTemp1);
            WINUSER.ScreenToClient(hWnd, ref ptTemp2);


            Int32 lParam = ((ptTemp1.Y << 16) + (ptTemp1.X & 0xFFFF));
            Int32 rParam = ((ptTemp2.Y << 16) + (ptTemp2.X & 0xFFFF));


            if (this._lastWndTouchDown.Handle != IntPtr.Zero)
            {
                Int32 lParamTemp = (_lastWndTouchDownPoint1.Y << 16) + (_lastWndTouchDownPoint1.X & 0xFFFF);
                Int32 rParamTemp = (_lastWndTouchDownPoint2.Y << 16) + (_lastWndTouchDownPoint2.X & 0xFFFF);
                WINUSER.PostMessage(this._lastWndTouchDown, USR.Prop.RM_LBUTTONUP, (IntPtr)lParamTemp, (IntPtr)rParamTemp);
                this._lastWndTouchDown = new HandleRef(null, IntPtr.Zero);
            }
            else
            {
                WINUSER.PostMessage(hWnd, USR.Prop.RM_LBUTTONUP, (IntPtr)lParam, (IntPtr)rParam);
            }
        }

        /// <summary>
        /// Posts RM_MOUSEMOVE to whatever window is in the foreground now, not to the recorded down
        /// window.
        /// </summary>
        private static void OnTwoMove(Touch touch)
        {
            HandleRef hWnd = new HandleRef(new object(), WINUSER.GetForegroundWindow());

            int xA = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointA.X / 65535);
            int yA = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointA.Y / 65535);
            int xB = (int)((long)Screen.PrimaryScreen.Bounds.Width * touch.PointB.X / 65535);
            int yB = (int)((long)Screen.PrimaryScreen.Bounds.Height * touch.PointB.Y / 65535);

            WINUSER.POINT ptTemp1 = new WINUSER.POINT(xA, yA);
            WINUSER.POINT ptTemp2 = new WINUSER.POINT(xB, yB);

            WINUSER.ScreenToClient(hWnd, ref ptTemp1);
            WINUSER.ScreenToClient(hWnd, ref ptTemp2);

            Int32 lParam = ((ptTemp1.Y << 16) + (ptTemp1.X & 0xFFFF));
            Int32 rParam = ((ptTemp2.Y << 16) + (ptTemp2.X & 0xFFFF));
            WINUSER.PostMessage(hWnd, USR.Prop.RM_MOUSEMOVE, (IntPtr)lParam, (IntPtr)rParam);
        }

        public bool CanTransmit
        {
            get { return this.canTransmit; }
            set { this.canTransmit = value; }
        }

        /// <summary>
        /// Starting only when idle keeps repeated calls harmless.
        /// </summary>
        public void PollConn()
        {
            if (!this._pollTimer.Enabled)
            {
                this._pollTimer.Start();
            }
        }
        /// <summary>
        /// Sends only when transmission is allowed, the server counts as connected (a read that may
        /// ping) and the message is not null. An exception marks the link down, which raises
        /// onStatusChange, and restarts polling; the method then returns false.
        /// </summary>
        private bool _internalTransmit(string message)
        {
            if (this.CanTransmit && this.SrvConnected && null != message)
            {
                try
                {
                    return SendToServer(message);
                }
                catch (Exception)
                {
                    this.SrvConnected = false;
                    PollConn();
                }
            }
            return false;
        }
        /// <summary>
        /// A NONE command or an empty profile is sent as GETOEM. The profile XML is placed in
        /// CommandsInfo.xmlData and the whole command is serialized again. An empty result at
        /// either stage returns false without sending.
        /// </summary>
        public virtual bool TransmitProfile(SRV.COMMAND command, SRV.ProfileInfo profile)
        {
            if (this.CanTransmit && this.SrvConnected && null != profile)
            {
                string uCmd = String.Empty;
                SRV.CommandsInfo cmd = new SRV.CommandsInfo();
                SRV.ProfileInfo copyProfile = null;
                lock (profile)
                {
                    // copyProfile refers to the same instance as profile; serialization below runs
                    // after the lock is released.
                    copyProfile = profile;
                }
                if (command.Equals(SRV.COMMAND.NONE) || copyProfile.IsEmpty())
                {
                    cmd.command = SRV.COMMAND.GETOEM;
                }
                else
                {
                    cmd.command = command;
                }
                cmd.xmlData = Utility.ConvertToXml<SRV.ProfileInfo>(copyProfile);
                if (String.IsNullOrEmpty(cmd.xmlData))
                {
                    return false;
                }
                uCmd = Utility.ConvertToXml<SRV.CommandsInfo>(cmd);
                if (String.IsNullOrEmpty(uCmd))
                {
                    return false;
                }

                return _internalTransmit(uCmd);
            }
            return false;
        }
        /// <summary>
        /// Sends the APPREQ name as a plain string through the gated path, so nothing is sent while
        /// transmission is off or the server is unreachable.
        /// </summary>
        public bool NotifyQuit()
        {
            string notice = SRV.COMMAND.APPREQ.ToString();
            return _internalTransmit(notice);
        }
        /// <summary>
        /// Sends the NONE name directly, skipping CanTransmit and the connection check. It must not
        /// read SrvConnected, because that getter calls this method. Any exception counts as no
        /// answer.
        /// </summary>
        public bool PingServer()
        {
            try
            {
                string notice = SRV.COMMAND.NONE.ToString();
                return SendToServer(notice);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Skips CanTransmit, the connection check and exception handling, so a failure in
        /// SendToServer reaches the caller.
        /// </summary>
        public virtual bool Transmit(SRV.COMMAND uCmd, USR.LBInfo lbInfo)
        {
            SRV.CommandsInfo cmd = new SRV.CommandsInfo();
            cmd.command = uCmd;
            cmd.xmlData = Utility.ConvertToXml<USR.LBInfo>(lbInfo);

            return SendToServer(Utility.ConvertToXml<SRV.CommandsInfo>(cmd));
        }

        public delegate void MultiTouch(MultiCursorInfo mcInfo);
        public event MultiTouch OnMultiTouch;
        /// <summary>
        /// A null touch sends the shared Empty instance; otherwise listeners get the last report
        /// and the recorded down window.
        /// </summary>
        private void UpdateMultiTouch(Touch touch)
        {
            if (null != this.OnMultiTouch)
            {
                if (null == touch)
                {
                    this.OnMultiTouch(MultiCursorInfo.Empty);
                    return;
                }

                MultiCursorInfo mcInfo = new MultiCursorInfo();
                mcInfo.mi = this._lastinput;
                mcInfo.handleRef = this._lastWndTouchDown;
                this.OnMultiTouch(mcInfo);
            }
        }
    }

    /// <summary>
    /// Holds one report and the window that handles the gesture. Empty is a single shared instance
    /// with default fields, so listeners can detect it by reference.
    /// </summary>
    public class MultiCursorInfo
    {
        private static MultiCursorInfo empty = new MultiCursorInfo();
        internal static MultiCursorInfo Empty
        {
            get { return empty; }
        }

        public HandleRef handleRef;
        public SRV.MultisInfo mi;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd,
           System.Text.StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// The buffer is one longer than the reported length to leave room for the terminator, and
        /// its capacity is passed as the maximum count. A reported length of 0 leaves room for only
        /// the terminator, and the returned title is empty.
        /// </summary>
        public String GetWindowTitle()
        {
            int nLen = GetWindowTextLength((IntPtr)handleRef);
            System.Text.StringBuilder sb = new System.Text.StringBuilder(nLen + 1);
            GetWindowText((IntPtr)handleRef, sb, sb.Capacity);

            return sb.ToString();
        }
    }
}
