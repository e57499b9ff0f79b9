namespace IXVEVO.TALSALIA.TS.FRM
{
    using IXVEVO.TALSALIA.TS.CMN;
    using static IXVEVO.TALSALIA.TS.NXT.DEVICE;
    using IXVEVO.TALSALIA.TS.SRV;
    using IXVEVO.TALSALIA.TS.USR;
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;
    using DBT = IXVEVO.TALSALIA.MS.USER32.DBT;
    using WINUSER = IXVEVO.TALSALIA.MS.USER32.WINUSER;
    using WINBASE = IXVEVO.TALSALIA.MS.KERNEL32.WINBASE;
    using WINNT = IXVEVO.TALSALIA.MS.KERNEL32.WINNT;

    public class FormService : Form
    {
        /// <summary>
        /// Time of the most recent packet handled by HandleRead, also reset on logon, when the
        /// elevation prompt closes, and on resume. It is static, so every instance of the form
        /// shares it.
        /// </summary>
        private static DateTime _lastRead = DateTime.Now;
        /// <summary>
        /// Interval of _killtimer in milliseconds. After the first close is cancelled, the form has
        /// at most this long (one second) to push OEM defaults to the device before the tick closes
        /// it again.
        /// </summary>
        private const int KILL_TIME = 1000;
        /// <summary>
        /// Shared holder of the device identity and of the CURRENT, REQUEST and INITIAL states that
        /// are serialized to clients. SetOemSettings seeds it with the OEM default, and
        /// OnProcessCmd replaces its CurrentProfile when a client sends SETVALUE.
        /// </summary>
        private static Profile _profile = new Profile();
        private const string ProxyAppName = "HPTSEnProxy";
        /// <summary>
        /// Gate that allows only one proxy sync to be in flight. SyncProxyApp sets it before
        /// BeginInvoke, and SyncProxyApp_Callback clears it on the thread pool when the sync
        /// finishes.
        /// </summary>
        private static bool bfired = false;

        public event FormIsLoadedDelegate FormIsLoadedEvent;
        /// <summary>
        /// Guid that identifies this process. OnEndReceive treats messages carrying it as coming
        /// from the service rather than from a client, and SendSynchronous passes it as the sender
        /// on every outgoing message.
        /// </summary>
        private Guid _server;
        /// <summary>
        /// Guids of client processes, added the first time each one sends a message. Adds and
        /// prunes happen under a lock on this list, and SendSynchronous derives each client's ipc
        /// endpoint from its Guid.
        /// </summary>
        private ArrayList _clients;
        /// <summary>
        /// Remoting object created in the constructor. When it is null, no incoming messages are
        /// hooked and Form1_Load shuts the application down.
        /// </summary>
        private Transaction _transaction;
        /// <summary>
        /// Private relay whose only handler is OnEndReceive. OnBeginReceive calls Invoke on it so
        /// that incoming remoting calls are handled on the UI thread, which owns all device and
        /// state fields.
        /// </summary>
        private event Transaction.SendDelegate _transactionevent;
        /// <summary>
        /// Set by the first FormClosing so that the next close attempt is allowed through, and
        /// checked by SyncState to finish closing early once the mode reply matches.
        /// </summary>
        private bool _closing;
        /// <summary>
        /// Set at the start of FormClosed. Write, OnRead and both I/O callbacks check it so that
        /// nothing touches the device, and no delegate is invoked on the form, once it has closed.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// Handler marshalled to the UI thread by ReadCallback after each completed read;
        /// Form1_Load hooks OnRead here.
        /// </summary>
        private event DeviceDelegate _readevent;
        private event DeviceDelegate _writeevent;
        /// <summary>
        /// Single packet buffer reused for every read. It is cleared before each BeginRead and
        /// parsed in place by HandleRead, and FindDevice sets its DeviceId to the product id of the
        /// matched device.
        /// </summary>
        private DEVICE_PACKET _readdata;
        private WINUSER.SafeDeviceNotificationHandle _registration;
        private SafeFileHandle _file;
        private FileStream _filestream;
        /// <summary>
        /// Path of the open device; null or empty means no device is open. DeviceChange uses it to
        /// decide whether a notification needs parsing, and HandleRead ignores packets while it is
        /// null.
        /// </summary>
        private static string _device;
        private DeviceInfo[] _devices;
        /// <summary>
        /// OEM default states, one per supported product. SetOemSettings picks the entry whose ID
        /// equals the current device's ProductId.
        /// </summary>
        private DeviceState[] _tsSettings;
        private DeviceInfo _currentDevice;
        /// <summary>
        /// First value the device reported for each field, filled by SetInitialState. Once its
        /// allvalid is true, SyncState stops querying and starts writing desired values.
        /// </summary>
        private DeviceState _initialstate;
        /// <summary>
        /// Last value the device reported for each field, together with a per-field request status.
        /// The status decides whether a query or write for that field may be sent again.
        /// </summary>
        private DeviceState _currentstate;
        /// <summary>
        /// Target values that WriteDesiredDeviceState pushes to the device one field at a time. It
        /// comes from the OEM entry, a client profile, or a mode saved around elevation prompts.
        /// </summary>
        private DeviceState _desiredstate;
        /// <summary>
        /// OEM defaults for the connected device. Identity fields the OEM table lacks are filled in
        /// from the device by SetInitialState, and the whole state is written back on restore and
        /// on close.
        /// </summary>
        private DeviceState _oemdefault;
        /// <summary>
        /// Set when a write starts and cleared at the top of OnRead. While it is true, Write and
        /// the two state walks send nothing, so only one command is outstanding until the next
        /// packet arrives.
        /// </summary>
        private bool bReadPending;
        /// <summary>
        /// Last command received from a client. It is static and is written by OnProcessCmd.
        /// </summary>
        private static COMMAND _command;
        /// <summary>
        /// Checked by UpdateProfile, which sends the profile and clears the flag once the current
        /// state has any valid value.
        /// </summary>
        private bool _bRequestedOEM;
        /// <summary>
        /// Gates SendProfile. It is cleared on suspend and while the elevation prompt is up, and
        /// set again on logon, when the prompt closes, and on resume.
        /// </summary>
        private bool _bCanSendProfile;
        /// <summary>
        /// Report mode saved while the elevation prompt is shown, so it can be restored afterwards;
        /// 0xff means no mode is saved.
        /// </summary>
        private static byte _currentMode = 0xff;
        private bool _bRequestedRestore;
        /// <summary>
        /// Set when the device reports a value that differs from the cached one. It is cleared when
        /// that value still differs from desired, because another write is coming, and after
        /// UpdateProfile sends the profile.
        /// </summary>
        private bool _isNewState;
        /// <summary>
        /// Polls for the "consent" process every 1000 ms. Its notification drives the
        /// elevation-prompt cases of RestoreToNormal.
        /// </summary>
        private ProcMonitor pConsentMon;
        public event DelegateSyncApp OnSyncProxyApp;
        /// <summary>
        /// Time of the last successful proxy launch, used by CheckProxy to allow one launch per
        /// five seconds. MinValue lets the first check pass.
        /// </summary>
        private DateTime _lastLaunch;
        private IContainer components;
        private Timer _killtimer;
        private Timer _StatusCheckTimer;

        /// <summary>
        /// Builds the window and remoting endpoint. Profile sending starts enabled only outside
        /// session 0, the non-interactive services session; there, sending stays off until a logon
        /// or resume event turns it on.
        /// </summary>
        public FormService()
        {
            this._bCanSendProfile = (NativeMethods.CurrentSessionId() != 0);
            this._lastLaunch = DateTime.MinValue;
            this.InitializeComponent();
            this._server = new Guid(Prop.serverPortName);
            this._clients = new ArrayList();
            // A null transaction leaves the form without incoming handlers, and Form1_Load then
            // closes it and exits the application.
            this._transaction = (Transaction) Wko.Init(typeof (Transaction), Prop.serverPortName, Prop.serverObjectUri);

            if (this._transaction == null)
            {
                return;
            }

            // Incoming calls follow this chain: remoting thread, then OnBeginReceive, then Invoke
            // of _transactionevent, then OnEndReceive on the UI thread. Both links are needed,
            // because OnEndReceive touches state the UI thread owns.
            this._transaction.SendEvent += new Transaction.SendDelegate(this.OnBeginReceive);
            this._transactionevent += new Transaction.SendDelegate(this.OnEndReceive);
        }

        /// <summary>
        /// Completes a read on an I/O thread, then uses Invoke to run _readevent (OnRead) on the UI
        /// thread. Invoke blocks this thread until OnRead has handled the packet and started the
        /// next read.
        /// </summary>
        private static void ReadCallback(IAsyncResult ar)
        {
            FormService state = (FormService)ar.AsyncState;
            try
            {
                if (state != null)
                {
                    // The handle checks avoid calling EndRead on a stream that DeviceRemoval or
                    // FormClosed has already closed.
                    if (((state._filestream != null) && (state._filestream.SafeFileHandle != null)) && (!state._filestream.SafeFileHandle.IsInvalid && !state._filestream.SafeFileHandle.IsClosed))
                    {
                        try
                        {
                            state._filestream.EndRead(ar);
                        }
                        catch (Exception)
                        {
                            if (state != null)
                            {
                                // Any EndRead failure is taken as the device going away: the
                                // stream and handle are closed and _device becomes null.
                                state.DeviceRemoval();
                            }
                        }
                    }
                    // The read event still fires after a failure. OnRead then finds _device null,
                    // so HandleRead ignores the stale buffer, and with no stream left no new read
                    // is started, which ends the loop.
                    if (((state._readevent != null) && (state._readevent.GetInvocationList() != null)) && ((state._readevent.GetInvocationList().Length > 0) && !state._closed))
                    {
                        state.Invoke(state._readevent);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Heart of the read loop. It clears the pending-write flag first, so the command this
        /// packet answers no longer blocks the next write, then handles the packet in _readdata,
        /// then re-arms one read on the whole buffer. OnDeviceArrived calls it directly to start
        /// the loop; after that it runs only through ReadCallback.
        /// </summary>
        private void OnRead()
        {
            try
            {
                this.bReadPending = false;
                if (!this._closed)
                {
                    this.HandleRead();
                    if (((this._filestream != null) && (this._filestream.SafeFileHandle != null)) && (!this._filestream.SafeFileHandle.IsInvalid && !this._filestream.SafeFileHandle.IsClosed))
                    {
                        // The buffer must be cleared before BeginRead, because HandleRead parses
                        // _readdata in place and the next packet lands in the same bytes.
                        this._readdata.Clear();
                        this._filestream.BeginRead(this._readdata.GetBuffer(), 0, this._readdata.GetBuffer().Length, new AsyncCallback(FormService.ReadCallback), this);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes a write on an I/O thread and swallows EndWrite errors. It does not clear
        /// bReadPending; only the next completed read does that.
        /// </summary>
        private static void WriteCallback(IAsyncResult ar)
        {
            try
            {
                FormService state = (FormService)ar.AsyncState;
                if (state != null)
                {
                    if (((state._filestream != null) && (state._filestream.SafeFileHandle != null)) && (!state._filestream.SafeFileHandle.IsInvalid && !state._filestream.SafeFileHandle.IsClosed))
                    {
                        try
                        {
                            state._filestream.EndWrite(ar);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (((state._writeevent != null) && (state._writeevent.GetInvocationList() != null)) && ((state._writeevent.GetInvocationList().Length > 0) && !state._closed))
                    {
                        state.Invoke(state._writeevent);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Write completions need no work on the UI thread; WriteCallback still marshals here
        /// through _writeevent.
        /// </summary>
        private void OnWrite()
        {
        }

        /// <summary>
        /// Handles WM_DEVICECHANGE (0x219). A query-remove is treated like a completed removal, so
        /// the device handle is closed early. A failed query-remove is treated like an arrival, so
        /// the device is reopened.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case DBT.WM_DEVICECHANGE:
                    {
                        DBT.DBT_WM_DEVICECHANGE deviceType = (DBT.DBT_WM_DEVICECHANGE)((uint)m.WParam.ToInt32());
                        switch (deviceType)
                        {
                            case DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEARRIVAL:
                                this.DeviceChange(m.LParam, DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEARRIVAL);
                                break;

                            case DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEQUERYREMOVE:
                                this.DeviceChange(m.LParam, DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE);
                                break;

                            case DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEQUERYREMOVEFAILED:
                                this.DeviceChange(m.LParam, DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEARRIVAL);
                                break;

                            case DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE:
                                this.DeviceChange(m.LParam, DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE);
                                break;
                            case DBT.DBT_WM_DEVICECHANGE.DBT_DEVNODES_CHANGED:
                                // DBT_DEVNODES_CHANGED matches neither test at the top of
                                // DeviceChange, so it goes to the rescan branch, which never reads
                                // LParam.
                                this.DeviceChange(m.LParam, deviceType);
                                break;
                        }
                        // Returns TRUE for every device-change message, which does not deny
                        // query-remove requests; base.WndProc still runs afterwards.
                        m.Result = new IntPtr(1);
                        break;
                    }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Public way to supply the device list and OEM settings, needed when Initialize runs as
        /// LocalSystem and loads no configuration itself. A null or empty array keeps the previous
        /// one. DeviceArrival then opens a device only if none is open.
        /// </summary>
        public void GetDeviceInfo(DeviceInfo[] devices, DeviceState[] tsSettings)
        {
            if ((devices != null) && (devices.Length > 0))
            {
                this._devices = devices;
            }
            if ((tsSettings != null) && (tsSettings.Length > 0))
            {
                this._tsSettings = tsSettings;
            }
            this.DeviceArrival();
        }
        /// <summary>
        /// Walks _devices in order and returns the path of the first HID device that matches all
        /// seven fields, so list order sets priority. On a match it marks that entry current and
        /// points _currentDevice and the read packet's DeviceId at it. It returns empty when
        /// nothing matches.
        /// </summary>
        private string FindDevice()
        {
            string value = string.Empty;

            // Enumerate devices to look for touch controllers
            foreach (DeviceInfo devinfo in this._devices)
            {
                if (devinfo == null)
                {
                    continue;
                }

                value = IXVEVO.TALSALIA.TS.HID.HID.FindFirstHIDDevice(
                        devinfo.VendorId,
                        devinfo.ProductId,
                        devinfo.DeviceRev,
                        devinfo.DeviceUsage,
                        devinfo.DevicePage,
                        devinfo.DeviceInput,
                        devinfo.DeviceOutput);

                if (!string.IsNullOrEmpty(value))
                {
                    devinfo.IsCurrentDevice = true;
                    _currentDevice = devinfo;
                    _readdata.DeviceId = _currentDevice.ProductId;
                    return value;
                }
            }
            return value;
        }

        /// <summary>
        /// Reacts to a plug event in one of two ways. A removal while a device is open, or an
        /// arrival while none is, is parsed from the broadcast. Any other event, such as an arrival
        /// while a device is open, a removal while none is, or a devnode change, triggers a full
        /// rescan. The method always returns true, and exceptions are swallowed.
        /// </summary>
        private bool DeviceChange(IntPtr m_LParam, DBT.DBT_WM_DEVICECHANGE change)
        {
            try
            {
                // check if device is already connected
                if (
                    ((!string.IsNullOrEmpty(_device)) && (change == DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE)) ||
                    ((string.IsNullOrEmpty(_device)) && (change == DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEARRIVAL))
                    )
                {
                    // Get Device Type
                    DBT.DEV_BROADCAST_HDR broadcastHeader = (DBT.DEV_BROADCAST_HDR)
                         Marshal.PtrToStructure(m_LParam, typeof(DBT.DEV_BROADCAST_HDR));

                    // is device interface
                    if (broadcastHeader.dbch_devicetype == (uint)DBT.DBT_DEVTYP.DBT_DEVTYP_DEVICEINTERFACE)
                    {
                        // Get Device Interface
                        DBT.DEV_BROADCAST_DEVICEINTERFACE deviceInterface = (DBT.DEV_BROADCAST_DEVICEINTERFACE)
                            Marshal.PtrToStructure(m_LParam, typeof(DBT.DEV_BROADCAST_DEVICEINTERFACE));

                        // is hid interface
                        if (deviceInterface.dbcc_classguid == IXVEVO.TALSALIA.TS.HID.HID.HIDGuid())
                        {
                            // The device name follows the fixed part of the broadcast structure at
                            // Offset(). It is lowercased before being compared with the open path.
                            IntPtr stringptr = new IntPtr(m_LParam.ToInt32() + deviceInterface.Offset());
                            string devicename = Marshal.PtrToStringAuto(stringptr, deviceInterface.Length()).ToLowerInvariant();
                            string devpath = string.Empty;

                            if (change == DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE)
                            {
                                // On removal, devpath is the open path; on arrival it stays empty.
                                // Arrival does not use the broadcast name at all: any HID
                                // interface arrival makes DeviceArrival run a full FindDevice
                                // scan.
                                devpath = _device;
                            }
                            else if (change == DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEARRIVAL)
                            {
                                DeviceArrival();
                            }

                            // is hid device interface of our interest.Windows 7 workaround to handle device removal and 
                            // reattachment in bio-os scenario
                            if (
                                (devicename.StartsWith(devpath)) &&
                                (change == DBT.DBT_WM_DEVICECHANGE.DBT_DEVICEREMOVECOMPLETE)
                               )
                            {
                                // device removed , notify your application                                    
                                DeviceRemoval();

                            }
                        }
                    }
                }
                else
                {
                    // Rescan branch. If no configured device is present, whatever is open is
                    // closed. If one is present, DeviceArrival opens it, or does nothing when a
                    // device is already open.
                    if (string.IsNullOrEmpty(FindDevice()))
                    {
                        // device removed , notify your application                                    
                        DeviceRemoval();
                    }
                    else
                    {
                        // device arrived , notify your application                                    
                        DeviceArrival();
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        // Handle special case on Windows 7 OBO when device suspends and resumes
        private void DeviceArrival()
        {
            try
            {
                if (string.IsNullOrEmpty(_device))
                {
                    string path = this.FindDevice();
                    if (!string.IsNullOrEmpty(path))
                    {
                        WINBASE.SECURITY_ATTRIBUTES securityAttributes = new WINBASE.SECURITY_ATTRIBUTES();
                        securityAttributes.InitializeStructure();

                        // The OVERLAPPED flag is required because the FileStream below is created
                        // with isAsync true. FileStream rejects a synchronous handle in async
                        // mode, and BeginRead and BeginWrite depend on it.
                        SafeFileHandle file = WINBASE.CreateFile(path,
                                    WINNT.FILE_ACCESS.FILE_ACCESS_GENERIC_READ | WINNT.FILE_ACCESS.FILE_ACCESS_GENERIC_WRITE,
                                    WINNT.FILE_SHARE.FILE_SHARE_READ | WINNT.FILE_SHARE.FILE_SHARE_WRITE,
                                    ref securityAttributes,
                                    WINBASE.FILE_DISPOSITION.OPEN_EXISTING,
                                    WINBASE.FILE_FLAGS.OVERLAPPED | WINBASE.FILE_FLAGS.NORMAL,
                                    new SafeFileHandle(IntPtr.Zero, true));

                        if ((file != null) && (!file.IsInvalid && !file.IsClosed))
                        {
                            FileStream fs = new FileStream(file, FileAccess.ReadWrite, DEVICE_PACKET_SIZE, true);

                            if ((fs != null) && (fs.CanRead && fs.CanWrite && fs.IsAsync))
                            {

                                _file = file;
                                _filestream = fs;
                                _device = path;
                                this.OnDeviceArrived();
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tears down the open device in three guarded steps, so a failure in one step does not
        /// skip the rest, then calls OnDeviceRemoved. With nothing open, every step is skipped.
        /// </summary>
        private void DeviceRemoval()
        {
            try
            {
                if (!string.IsNullOrEmpty(_device))
                {
                    _device = string.Empty;
                    // Ends at null rather than empty because HandleRead only checks _device !=
                    // null. A read that completes after this point is therefore ignored.
                    _device = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (_filestream != null)
                {
                    if (_filestream.SafeFileHandle != null)
                    {
                        if (!_filestream.SafeFileHandle.IsInvalid && !_filestream.SafeFileHandle.IsClosed)
                        {
                            // Closing the stream also closes the handle it wraps, which is why the
                            // _file step below checks IsClosed before closing it again.
                            _filestream.Close();
                        }
                    }
                    else
                    {
                        _filestream.Close();
                    }
                    _filestream.Dispose();
                    _filestream = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (_file != null)
                {
                    if (!_file.IsInvalid && !_file.IsClosed)
                    {
                        _file.Close();
                    }
                    _file.Dispose();
                    _file = null;
                }
            }
            catch (Exception)
            {
            }

            this.OnDeviceRemoved();
        }

        /// <summary>
        /// Decides where the device list comes from. Under a non-system account, the list and
        /// settings are loaded from ServiceConfig and the device is opened at once. Under LocalSystem
        /// only FormIsLoadedEvent is raised, and devices must then come through GetDeviceInfo.
        /// </summary>
        private void Initialize()
        {
            try
            {
                WindowsIdentity identity = new WindowsIdentity(WindowsIdentity.GetCurrent().Token);
                if (!identity.IsSystem)
                {
                    this._devices = S.ServiceConfig.GetTsDeviceInfo();
                    this._tsSettings = S.ServiceConfig.GetTsSettings();

                    this.DeviceArrival();
                }
                else
                {
                    if (FormIsLoadedEvent != null)
                    {
                        this.FormIsLoadedEvent();
                    }
                }
            }
            catch (Exception)
            {
                // When the identity check throws, the executable name decides instead. Running as
                // the form host's own executable (compared case-insensitively) takes the
                // user-account path; anything else raises FormIsLoadedEvent.
                if (Application.ExecutablePath.ToUpperInvariant().EndsWith("HPTSEnFrm.exe".ToUpperInvariant(), StringComparison.InvariantCulture))
                {
                    this._devices = S.ServiceConfig.GetTsDeviceInfo();
                    this._tsSettings = S.ServiceConfig.GetTsSettings();

                    this.DeviceArrival();
                }
                else
                {
                    if (FormIsLoadedEvent != null)
                    {
                        this.FormIsLoadedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Load-time setup in a fixed order. It exits if remoting failed, hooks the read and write
        /// handlers once, and registers HID notifications, which needs this window's handle. It
        /// creates fresh state objects, and only then calls Initialize, because opening a device
        /// immediately reads and writes _readdata and the states.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (this._transaction == null)
            {
                this.Close();

                // Close alone would only end this form, so the application is told to exit as
                // well.
                Application.Exit();
                return;
            }

            this._killtimer.Interval = KILL_TIME;
            // The checks keep a second Load from subscribing OnRead or OnWrite twice, which would
            // handle each packet twice.
            if ((this._readevent == null) || ((this._readevent.GetInvocationList() == null) || (this._readevent.GetInvocationList().Length == 0)))
            {
                this._readevent += new DeviceDelegate(this.OnRead);
            }
            if ((this._writeevent == null) || ((this._writeevent.GetInvocationList() == null) || (this._writeevent.GetInvocationList().Length == 0)))
            {
                this._writeevent += new DeviceDelegate(this.OnWrite);
            }
            if ((this._registration == null) || ((this._registration.IsInvalid || this._registration.IsClosed)))
            {
                this._registration = IXVEVO.TALSALIA.TS.HID.HID.RegisterHIDDeviceNotification(this);
            }
            this._readdata = new DEVICE_PACKET();
            this._currentDevice = new DeviceInfo();
            this._initialstate = new DeviceState();
            this._currentstate = new DeviceState();
            this._desiredstate = new DeviceState();
            this._oemdefault = new DeviceState();
            this.Initialize();
        }

        /// <summary>
        /// Selects the OEM entry whose ID equals the ProductId of the device marked current. It
        /// copies that entry into both _oemdefault and _desiredstate and seeds _profile from it,
        /// stopping at the first match. For example, with a device ProductId of 6 and settings IDs
        /// {3, 6}, the second entry is used. With no match, both states keep their previous values.
        /// </summary>
        private void SetOemSettings()
        {
            if (this._tsSettings.Length > 0)
            {
                foreach (DeviceState ds in this._tsSettings)
                {
                    foreach (DeviceInfo di in this._devices)
                    {
                        if (di.IsCurrentDevice)
                        {
                            if (ds.ID == di.ProductId)
                            {
                                //copy over fields that needed upon restore and initialization
                                this._oemdefault.CopyDeviceState(ds);

                                _profile.Init(this._oemdefault);

                                this._desiredstate.CopyDeviceState(ds);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Final shutdown, reached on the second close. _closed is set first so that callbacks
        /// completing during teardown invoke nothing. Then the device is closed, the notification
        /// registration released, and the I/O handlers unhooked.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                this._closed = true;
                this.DeviceRemoval();

                if ((this._registration != null) && (!this._registration.IsInvalid && !this._registration.IsClosed))
                {
                    this._registration.Close();
                }
                if (((this._writeevent != null) && (this._writeevent.GetInvocationList() != null)) && (this._writeevent.GetInvocationList().Length > 0))
                {
                    this._writeevent -= new DeviceDelegate(this.OnWrite);
                }
                if (((this._readevent != null) && (this._readevent.GetInvocationList() != null)) && (this._readevent.GetInvocationList().Length > 0))
                {
                    this._readevent -= new DeviceDelegate(this.OnRead);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The proxy is killed and the consent monitor stopped on every close attempt. The first
        /// attempt is cancelled: OEM defaults are queued through Restore and the kill timer
        /// started. The later Close from the timer or SyncState comes back here with _closing set
        /// and proceeds.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.UnInitProxyAndConsentMon();
            if (!this._closing)
            {
                this._closing = true;
                this.Restore(this._oemdefault);
                this._killtimer.Start();
                e.Cancel = true;
            }
        }

        private void _killtimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before Close so that it cannot tick again while the form is
            // shutting down.
            this._killtimer.Stop();
            this.Close();
        }

        /// <summary>
        /// Sends a HARD packet whose Reset field is set to HARD; RestoreHardware below sends the
        /// same packet with Reset set to FACTORY.
        /// </summary>
        private void ResetHardware()
        {
            this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_HARD, COMMAND.HWRESET, 0, null);
        }

        private void RestoreHardware()
        {
            this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_HARD, COMMAND.RESTORE, 0, null);
        }

        /// <summary>
        /// Compares each request value in the client profile with what the device currently
        /// reports. Each differing field is copied into desired and its status reset, so the state
        /// walks will write it. It returns true if any field differed. Values are narrowed to byte,
        /// so a request of 300 reaches desired as 44. A request equal to the device's value is
        /// skipped even when desired holds something else.
        /// </summary>
        private bool StoreRequestedProfile()
        {
            bool ret = false;

            // Keep all the requested profile first
            if (_profile.CurrentProfile.buzzerTime.RequestValue != _currentstate.buzzertime)
            {
                ret = true;
                _desiredstate.buzzertime = (byte)_profile.CurrentProfile.buzzerTime.RequestValue;
                _currentstate.buzzertimeStatus.Reset();
            }

            if (_profile.CurrentProfile.buzzerTone.RequestValue != _currentstate.buzzertone)
            {
                ret = true;
                _desiredstate.buzzertone = (byte)_profile.CurrentProfile.buzzerTone.RequestValue;
                _currentstate.buzzertoneStatus.Reset();
            }

            if (_profile.CurrentProfile.calibration.RequestValue != _currentstate.calibration)
            {
                ret = true;
                _desiredstate.calibration = (byte)_profile.CurrentProfile.calibration.RequestValue;
                _currentstate.calibrationStatus.Reset();
            }

            if (_profile.CurrentProfile.calibrationKey.RequestValue != _currentstate.calibrationkey)
            {
                ret = true;
                _desiredstate.calibrationkey = (byte)_profile.CurrentProfile.calibrationKey.RequestValue;
                _currentstate.calibrationkeyStatus.Reset();
            }

            if (_profile.CurrentProfile.calibrationStrokes.RequestValue != _currentstate.calibrationstroke)
            {
                ret = true;
                _desiredstate.calibrationstroke = (byte)_profile.CurrentProfile.calibrationStrokes.RequestValue;
                _currentstate.calibrationstrokeStatus.Reset();
            }

            if (_profile.CurrentProfile.doubleClickTime.RequestValue != _currentstate.doubleclick)
            {
                ret = true;
                _desiredstate.doubleclick = (byte)_profile.CurrentProfile.doubleClickTime.RequestValue;
                _currentstate.doubleclickStatus.Reset();
            }

            if (_profile.CurrentProfile.dragThreshold.RequestValue != _currentstate.dragthreshold)
            {
                ret = true;
                _desiredstate.dragthreshold = _profile.CurrentProfile.dragThreshold.RequestValue;
                _currentstate.dragthresholdStatus.Reset();
            }

            if (_profile.CurrentProfile.rightClickKey.RequestValue != _currentstate.rightclickdelay)
            {
                ret = true;
                _desiredstate.rightclickdelay = (byte)_profile.CurrentProfile.rightClickKey.RequestValue;
                _currentstate.rightclickdelayStatus.Reset();
            }

            if (_profile.CurrentProfile.reportMode.RequestValue != (int)_currentstate.mode)
            {
                ret = true;
                _desiredstate.mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)(byte)_profile.CurrentProfile.reportMode.RequestValue;
                _currentstate.modeStatus.Reset();
            }

            return ret;
        }

        // copy current device values to the outgoing message
        private void FillProfileToSendBack()
        {
            // First time get the identify to pass back
            if (!_profile.IsIdentified)
            {
                StringBuilder identity = new StringBuilder();
                identity.AppendFormat("{0};{1};{2};{3};{4}",
                       this._currentstate.model,
                       this._currentstate.serial,
                       this._currentstate.fwmajor,
                       this._currentstate.fwminor,
                       this._currentstate.hwCapability);

                _profile.StoreIdentity(identity.ToString());
            }

            _profile.StoreDeviceState(DeviceStateType.CURRENT, this._currentstate);
        }

        /// <summary>
        /// Reacts to session, power and elevation-prompt events. At logon and when the prompt
        /// closes, it writes back a mode saved while the prompt was up, starts the proxy and
        /// allows profile sending. At logoff it drops all clients.
        /// On suspend, and while the prompt is up, sending is stopped. On resume, the device's mode
        /// is requested again.
        /// </summary>
        public void RestoreToNormal(SPECIALEVENT eventId)
        {
            switch (eventId)
            {
                case SPECIALEVENT.SESSION_LOGON:
                    if (_currentMode != 0xff)
                    {
                        _desiredstate.mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)_currentMode;
                        _currentMode = 0xff;
                        _currentstate.modeStatus.Reset();
                        this.WriteDesiredDeviceState();
                    }
                    this.InitProxyAndConsentMon();

                    this._bCanSendProfile = true;
                    FormService._lastRead = DateTime.Now;

                    break;
                case SPECIALEVENT.SESSION_LOGOFF:
                    // Under the lock that senders hold while they walk the list.
                    lock (this._clients)
                    {
                        if (this._clients.Count > 0)
                        {
                            // Removal runs over a copied array, because removing from an ArrayList
                            // while enumerating it throws.
                            foreach (Guid clientGuid in this._clients.ToArray())
                            {
                                this._clients.Remove(clientGuid);
                            }
                        }
                    }
                    break;
                case SPECIALEVENT.POWER_SUSPEND:
                    this._bCanSendProfile = false;
                    break;
                case SPECIALEVENT.SESSION_UAC_ON:
                    _currentMode = 0xff;
                    // Only HID or MOUSE mode is saved. The device is switched to NEUTRAL and the
                    // mode restored in the SESSION_UAC_OFF case, or at the next logon; in any other mode _currentMode
                    // stays 0xff and nothing is restored later.
                    if (_currentstate.mode == CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DIGITIZER_MTOUCH || _currentstate.mode == CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE)
                    {
                        _currentMode = (byte)_currentstate.mode;
                        _desiredstate.mode = IXVEVO.TALSALIA.TS.USR.CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED;
                        _currentstate.modeStatus.Reset();
                        this.WriteDesiredDeviceState();
                        this._bCanSendProfile = false;
                    }
                    break;

                // Writes back the mode saved when the prompt appeared, then relaunches the proxy,
                // which UnInitProxyAndConsentMon may have killed.
                case SPECIALEVENT.SESSION_UAC_OFF:
                    if (_currentMode != 0xff)
                    {
                        _desiredstate.mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)_currentMode;
                        _currentMode = 0xff;
                        _currentstate.modeStatus.Reset();
                        this.WriteDesiredDeviceState();
                    }
                    this.InitProxyAndConsentMon();                                        
                    this._bCanSendProfile = true;
                    FormService._lastRead = DateTime.Now;
                    break;
                case SPECIALEVENT.POWER_RESUME:
                    _lastRead = DateTime.Now;
                    this._bCanSendProfile = true;
                    // Sends the same data-less MODE packet that GetDeviceCurrentState uses. The
                    // reply goes through HandleCommand and SyncState, which rewrites the mode if
                    // it no longer matches desired.
                    WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_MODE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.modeStatus);
                    if (this._currentDevice.ProductId != 6)
                    {
                        WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_TIME, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.buzzertimeStatus);
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Makes restoreState the requested profile, copies the fields that differ from the device
        /// into desired, and sends the first of them. The rest follow one per reply through
        /// SyncState.
        /// </summary>
        private void Restore(DeviceState restoreState)
        {
            //store the restore state as the requested profile
            _profile.StoreDeviceState(DeviceStateType.REQUEST, restoreState);

            StoreRequestedProfile();
            this.WriteDesiredDeviceState();
        }

        /// <summary>
        /// Starts one async write of the packet's whole buffer, but only while the form is open,
        /// the stream is valid and no earlier write is waiting for a read. A skipped write leaves
        /// reqStatus untouched, so the field can still be requested and is retried on a later
        /// SyncState. If BeginWrite throws after the flag is set, sends stay blocked until the next
        /// read completes.
        /// </summary>
        private void Write(DEVICE_PACKET data, DeviceState.ReqStatus reqStatus)
        {
            try
            {
                if (((!this._closed && (this._filestream != null)) && (((this._filestream.SafeFileHandle != null) && !this._filestream.SafeFileHandle.IsInvalid) && !this._filestream.SafeFileHandle.IsClosed)) && !this.bReadPending)
                {
                    try
                    {
                        this.bReadPending = true;
                        this._filestream.BeginWrite(data.GetBuffer(), 0, data.GetBuffer().Length, new AsyncCallback(FormService.WriteCallback), this);

                        if (reqStatus != null)
                        { reqStatus.Requested(); }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Records the first valid report of each field into _initialstate. For identity fields
        /// (model, firmware, serial, hardware) it also fills _oemdefault when the OEM table lacked
        /// them. Finally it stores the initial state in _profile.
        /// </summary>
        private void SetInitialState()
        {
            if (!this._initialstate.modelvalid && this._currentstate.modelvalid) //sync to the current device value
            {
                this._initialstate.model = this._currentstate.model;
                if (!this._oemdefault.modelvalid) //if OEM profile doesn't contain this value, also save this one
                {
                    this._oemdefault.model = this._initialstate.model;
                }
            }
            // For settings, the first report is also compared with the OEM default. When they
            // differ and desired holds no valid value yet, desired takes the OEM value, which
            // queues a write.
            if (!this._initialstate.modevalid && this._currentstate.modevalid)
            {
                this._initialstate.mode = this._currentstate.mode;
                if (!this._currentstate.mode.Equals(this._oemdefault.mode))
                {
                    if (!this._desiredstate.modevalid)
                    {
                        this._desiredstate.mode = this._oemdefault.mode;
                    }
                }
            }
            if (!this._initialstate.fwvalid && this._currentstate.fwvalid)
            {
                this._initialstate.fwmajor = this._currentstate.fwmajor;
                if (!this._oemdefault.fwvalid) //if OEM profile doesn't contain this value, also save this one
                {
                    this._oemdefault.fwmajor = this._initialstate.fwmajor;
                }
            }
            if (!this._initialstate.fwvalid && this._currentstate.fwvalid)
            {
                this._initialstate.fwminor = this._currentstate.fwminor;
                if (!this._oemdefault.fwvalid) //if OEM profile doesn't contain this value, also save this one
                {
                    this._oemdefault.fwminor = this._initialstate.fwminor;
                }
            }

            if (!this._initialstate.serialvalid && this._currentstate.serialvalid)
            {
                this._initialstate.serial = this._currentstate.serial;
                if (!this._oemdefault.serialvalid) //if OEM profile doesn't contain this value, also save this one
                {
                    this._oemdefault.serial = this._initialstate.serial;
                }
            }

            if (!this._initialstate.hwCapabilityValid && this._currentstate.hwCapabilityValid)
            {
                this._initialstate.hwCapability = this._currentstate.hwCapability;
                if (!this._oemdefault.hwCapabilityValid)
                {
                    this._oemdefault.hwCapability = this._initialstate.hwCapability;
                }
            }

            // For example, OEM buzzer time 5, device reporting 3, and no valid desired value give
            // desired 5, and WriteDesiredDeviceState will send TIME with 5. If the device already
            // reports 5, desired is left alone.
            if (!this._initialstate.buzzertimevalid && this._currentstate.buzzertimevalid)
            {
                this._initialstate.buzzertime = this._currentstate.buzzertime;
                if (!this._currentstate.buzzertime.Equals(this._oemdefault.buzzertime))
                {
                    if (!this._desiredstate.buzzertimevalid)
                    {
                        this._desiredstate.buzzertime = this._oemdefault.buzzertime;
                    }
                }
            }
            if (!this._initialstate.buzzertonevalid && this._currentstate.buzzertonevalid)
            {
                this._initialstate.buzzertone = this._currentstate.buzzertone;
                if (!this._currentstate.buzzertone.Equals(this._oemdefault.buzzertone))
                {
                    if (!this._desiredstate.buzzertonevalid)
                    {
                        this._desiredstate.buzzertone = this._oemdefault.buzzertone;
                    }
                }
            }
            if (!this._initialstate.doubleclickvalid && this._currentstate.doubleclickvalid)
            {
                this._initialstate.doubleclick = this._currentstate.doubleclick;
                if (!this._currentstate.doubleclick.Equals(this._oemdefault.doubleclick))
                {
                    if (!this._desiredstate.doubleclickvalid)
                    {
                        this._desiredstate.doubleclick = this._oemdefault.doubleclick;
                    }
                }
            }
            if (!this._initialstate.dragthresholdvalid && this._currentstate.dragthresholdvalid)
            {
                this._initialstate.dragthreshold = this._currentstate.dragthreshold;
                if (!this._currentstate.dragthreshold.Equals(this._oemdefault.dragthreshold))
                {
                    if (!this._desiredstate.dragthresholdvalid)
                    {
                        this._desiredstate.dragthreshold = this._oemdefault.dragthreshold;
                    }
                }
            }
            if (!this._initialstate.rightclickdelayvalid && this._currentstate.rightclickdelayvalid)
            {
                this._initialstate.rightclickdelay = this._currentstate.rightclickdelay;
                if (!this._currentstate.rightclickdelay.Equals(this._oemdefault.rightclickdelay))
                {
                    if (!this._desiredstate.rightclickdelayvalid)
                    {
                        this._desiredstate.rightclickdelay = this._oemdefault.rightclickdelay;
                    }
                }
            }
            if (!this._initialstate.calibrationvalid && this._currentstate.calibrationvalid)
            {
                this._initialstate.calibration = this._currentstate.calibration;
                if (!this._currentstate.calibration.Equals(this._oemdefault.calibration))
                {
                    if (!this._desiredstate.calibrationvalid)
                    {
                        this._desiredstate.calibration = this._oemdefault.calibration;
                    }
                }
            }
            if (!this._initialstate.calibrationkeyvalid && this._currentstate.calibrationkeyvalid)
            {
                this._initialstate.calibrationkey = this._currentstate.calibrationkey;
                if (!this._currentstate.calibrationkey.Equals(this._oemdefault.calibrationkey))
                {
                    if (!this._desiredstate.calibrationkeyvalid)
                    {
                        this._desiredstate.calibrationkey = this._oemdefault.calibrationkey;
                    }
                }
            }
            if (!this._initialstate.calibrationstrokevalid && this._currentstate.calibrationstrokevalid)
            {
                this._initialstate.calibrationstroke = this._currentstate.calibrationstroke;
                if (!this._currentstate.calibrationstroke.Equals(this._oemdefault.calibrationstroke))
                {
                    if (!this._desiredstate.calibrationstrokevalid)
                    {
                        this._desiredstate.calibrationstroke = this._oemdefault.calibrationstroke;
                    }
                }
            }

            // Stored even while incomplete; SyncState calls this method only until
            // _initialstate.allvalid becomes true.
            _profile.StoreDeviceState(DeviceStateType.INITIAL, this._initialstate);
        }

        /// <summary>
        /// Builds one packet for the current product. SETVALUE puts the value in the byte slot when
        /// the packet has one, otherwise in the ushort slot, so a byte slot keeps only the low 8
        /// bits (300 becomes 44). HWRESET and RESTORE set Reset. NONE leaves the data empty, which
        /// is how the state walks request a field's current value.
        /// </summary>
        private void WriteDevicePackage(PACKET_COMMAND deviceCommand, COMMAND appCommand, ushort dataByte, DeviceState.ReqStatus reqStatus)
        {
            DEVICE_PACKET pack = new DEVICE_PACKET();
            pack.DeviceId = this._currentDevice.ProductId;
            pack.Command = deviceCommand;
            if (appCommand == COMMAND.SETVALUE)
            {
                if (pack.CanHaveDataByte())
                    pack.DataByte = (byte)dataByte;
                else if (pack.CanHaveDataUshort())
                    pack.DataUshort = dataByte;
            }
            else if (appCommand == COMMAND.HWRESET)
            {
                pack.Reset = PACKET_COMMAND.PACKET_COMMAND_HARD;
            }
            else if (appCommand == COMMAND.RESTORE)
            {
                pack.Reset = PACKET_COMMAND.PACKET_COMMAND_FACTORY;
            }

            Write(pack, reqStatus);
        }

        /// <summary>
        /// Sends one request per call, for the first field whose status allows it, in a fixed
        /// order: model, serial, firmware, hardware, mode, calibration, then the remaining
        /// settings. Each reply comes back through HandleCommand and SyncState, which calls this
        /// again, so the fields are gathered one packet per read cycle.
        /// </summary>
        private void GetDeviceCurrentState()
        {
            if (bReadPending)
                return;

            if (this._currentstate.modelStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_MODEL, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.modelStatus);
            }
            else if (this._currentstate.serialStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_SERIAL, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.serialStatus);
            }
            else if (this._currentstate.fwStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_FIRMWARE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.fwStatus);
            }
            else if (this._currentstate.hwCapabilityStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_HARDWARE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.hwCapabilityStatus);
            }
            else if (this._currentstate.modeStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_MODE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.modeStatus);
            }
            else if (this._currentstate.calibrationStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_CALIB, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.calibrationStatus);
            }
            else
            {
                // For ProductId 6, the remaining settings are never requested from the device;
                // their current values are set to 0 locally instead.
                if (this._currentDevice.ProductId != 6)
                {
                    if (this._currentstate.buzzertimeStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_TIME, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.buzzertimeStatus);
                    }
                    else if (this._currentstate.buzzertoneStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_TONE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.buzzertoneStatus);
                    }
                    else if (this._currentstate.doubleclickStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_DBLCLK, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.doubleclickStatus);
                    }
                    else if (this._currentstate.dragthresholdStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_DRAG, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.dragthresholdStatus);
                    }
                    else if (this._currentstate.rightclickdelayStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_RTCLK, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.rightclickdelayStatus);
                    }
                    else if (this._currentstate.calibrationkeyStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_KEY, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.calibrationkeyStatus);
                    }
                    else if (this._currentstate.calibrationstrokeStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_STROKE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.calibrationstrokeStatus);
                    }
                }
                else
                {
                    if (this._currentstate.buzzertimeStatus.canRequest)
                    {
                        this._currentstate.buzzertime = 0x00;
                    }
                    if (this._currentstate.buzzertoneStatus.canRequest)
                    {
                        this._currentstate.buzzertone = 0x00;
                    }
                    if (this._currentstate.doubleclickStatus.canRequest)
                    {
                        this._currentstate.doubleclick = 0x00;
                    }
                    if (this._currentstate.dragthresholdStatus.canRequest)
                    {
                        this._currentstate.dragthreshold = 0x00;
                    }
                    if (this._currentstate.rightclickdelayStatus.canRequest)
                    {
                        this._currentstate.rightclickdelay = 0x00;
                    }
                    if (this._currentstate.calibrationstrokeStatus.canRequest)
                    {
                        this._currentstate.calibrationstroke = 0x00;
                    }
                    if (this._currentstate.calibrationkeyStatus.canRequest)
                    {
                        this._currentstate.calibrationkey = 0x00;
                    }
                }
            }
        }

        /// <summary>
        /// Sends at most one packet per call. Identity fields that are still requestable are
        /// queried first. Then the first setting whose desired value differs from current, and
        /// whose status allows it, is written with SETVALUE. For example, with desired doubleclick
        /// 4 and current 2, and everything before it equal, DBLCLK 4 is sent; its reply makes
        /// SyncState call this again for the next field.
        /// </summary>
        private void WriteDesiredDeviceState()
        {
            if (bReadPending)
                return;

            if (this._currentstate.fwStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_FIRMWARE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.fwStatus);
            }
            else if (this._currentstate.hwCapabilityStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_HARDWARE, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.hwCapabilityStatus);
            }
            else if (this._currentstate.modelStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_MODEL, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.modelStatus);
            }
            else if (this._currentstate.serialStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_SERIAL, IXVEVO.TALSALIA.TS.SRV.COMMAND.NONE, 0, this._currentstate.serialStatus);
            }
            else if ((!this._desiredstate.mode.Equals(this._currentstate.mode)) && this._currentstate.modeStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_MODE, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, (ushort)this._desiredstate.mode, this._currentstate.modeStatus);
            }
            else if ((!this._desiredstate.calibration.Equals(this._currentstate.calibration)) && this._currentstate.calibrationStatus.canRequest)
            {
                this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_CALIB, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.calibration, this._currentstate.calibrationStatus);
            }
            else
            {
                // Calibration key comes after right-click here, as in the query walk, so both
                // walks end with key then stroke.
                if (this._currentDevice.ProductId != 6)
                {
                    if ((!this._desiredstate.buzzertime.Equals(this._currentstate.buzzertime)) && this._currentstate.buzzertimeStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_TIME, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.buzzertime, this._currentstate.buzzertimeStatus);
                    }
                    else if ((!this._desiredstate.buzzertone.Equals(this._currentstate.buzzertone)) && this._currentstate.buzzertoneStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_TONE, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.buzzertone, this._currentstate.buzzertoneStatus);
                    }
                    else if ((!this._desiredstate.doubleclick.Equals(this._currentstate.doubleclick)) && this._currentstate.doubleclickStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_DBLCLK, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.doubleclick, this._currentstate.doubleclickStatus);
                    }
                    else if ((!this._desiredstate.dragthreshold.Equals(this._currentstate.dragthreshold)) && this._currentstate.dragthresholdStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_DRAG, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.dragthreshold, this._currentstate.dragthresholdStatus);
                    }
                    else if ((!this._desiredstate.rightclickdelay.Equals(this._currentstate.rightclickdelay)) && this._currentstate.rightclickdelayStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_RTCLK, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.rightclickdelay, this._currentstate.rightclickdelayStatus);
                    }
                    else if ((!this._desiredstate.calibrationkey.Equals(this._currentstate.calibrationkey)) && this._currentstate.calibrationkeyStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_KEY, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.calibrationkey, this._currentstate.calibrationkeyStatus);
                    }
                    else if ((!this._desiredstate.calibrationstroke.Equals(this._currentstate.calibrationstroke)) && this._currentstate.calibrationstrokeStatus.canRequest)
                    {
                        this.WriteDevicePackage(PACKET_COMMAND.PACKET_COMMAND_STROKE, IXVEVO.TALSALIA.TS.SRV.COMMAND.SETVALUE, this._desiredstate.calibrationstroke, this._currentstate.calibrationstrokeStatus);
                    }
                }
                else //directly set value to current state
                {

                    if ((!this._desiredstate.buzzertime.Equals(this._currentstate.buzzertime)) && this._currentstate.buzzertimeStatus.canRequest)
                    {
                        this._currentstate.buzzertime = this._desiredstate.buzzertime;
                    }
                    else if ((!this._desiredstate.buzzertone.Equals(this._currentstate.buzzertone)) && this._currentstate.buzzertoneStatus.canRequest)
                    {
                        this._currentstate.buzzertone = this._desiredstate.buzzertone;
                    }
                    else if ((!this._desiredstate.doubleclick.Equals(this._currentstate.doubleclick)) && this._currentstate.doubleclickStatus.canRequest)
                    {
                        this._currentstate.doubleclick = this._desiredstate.doubleclick;
                    }
                    else if ((!this._desiredstate.dragthreshold.Equals(this._currentstate.dragthreshold)) && this._currentstate.dragthresholdStatus.canRequest)
                    {
                        this._currentstate.dragthreshold = this._desiredstate.dragthreshold;
                    }
                    else if ((!this._desiredstate.rightclickdelay.Equals(this._currentstate.rightclickdelay)) && this._currentstate.rightclickdelayStatus.canRequest)
                    {
                        this._currentstate.rightclickdelay = this._desiredstate.rightclickdelay;
                    }
                    else if ((!this._desiredstate.calibrationkey.Equals(this._currentstate.calibrationkey)) && this._currentstate.calibrationkeyStatus.canRequest)
                    {
                        this._currentstate.calibrationkey = this._desiredstate.calibrationkey;
                    }
                    else if ((!this._desiredstate.calibrationstroke.Equals(this._currentstate.calibrationstroke)) && this._currentstate.calibrationstrokeStatus.canRequest)
                    {
                        this._currentstate.calibrationstroke = this._desiredstate.calibrationstroke;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each command reply when sending is allowed. A pending OEM or restore request
        /// is answered only once the current state holds some valid value. A changed device value
        /// is reported whenever _isNewState is set.
        /// </summary>
        private void UpdateProfile()
        {
            if (this._currentstate.anyvalid)
            {
                if (this._bRequestedOEM)
                {
                    this.SendProfile();
                    this._bRequestedOEM = false;
                }

                if (this._bRequestedRestore)
                {
                    this.SendProfile();
                    this._bRequestedRestore = false;
                }
            }

            if (this._isNewState)
            {
                this.SendProfile();
                this._isNewState = false;
            }
        }

        /// <summary>
        /// Sends the profile only when sending is allowed and at least one client is registered.
        /// The current state is copied in first, and nothing is sent if the profile is empty. The
        /// profile XML is wrapped inside a CommandsInfo XML message, which is sent on the thread
        /// pool.
        /// </summary>
        private void SendProfile()
        {
            if ((!this._bCanSendProfile) || (this._clients.Count < 1))
            { return; }

            FillProfileToSendBack();

            if (_profile.CurrentProfile.IsEmpty())
            { return; }

            // calibration needs to reset to 0 after send successfully.
            if (_profile.CurrentProfile.calibration.CurrentValue == 0)
                _profile.CurrentProfile.calibration.RequestValue = 0;

            CommandsInfo command = new CommandsInfo();
            command.xmlData = Utility.ConvertToXml<ProfileInfo>(_profile.CurrentProfile);
            string message = Utility.ConvertToXml<CommandsInfo>(command);
            if ((!string.IsNullOrEmpty(message)) && (this._clients.Count > 0))
            {
                this.SendAsynchronous(message);
            }
        }

        /// <summary>
        /// Forwards a status byte as StatusInfo XML without checking for clients. With none
        /// registered, SendSynchronous ends by restoring the OEM defaults.
        /// </summary>
        private void SendStatus(byte status)
        {
            StatusInfo statusInfo = new StatusInfo(status);
            string message = Utility.ConvertToXml<StatusInfo>(statusInfo);
            if (!string.IsNullOrEmpty(message))
            {
                this.SendAsynchronous(message);
            }
        }

        /// <summary>
        /// Drives the device toward the desired state, one packet per reply. When current first
        /// becomes fully valid, the initial state is recorded; once that is complete, the proxy is
        /// started and, if it is already running, the profile is sent. While the initial state is
        /// incomplete, only queries go out. After that, each call writes the next differing desired
        /// field.
        /// </summary>
        private void SyncState()
        {
            if (this._currentstate.allvalid && !this._initialstate.allvalid)
            {
                this.SetInitialState();
                if (this._initialstate.allvalid)
                {
                    this.InitProxyAndConsentMon();
                    if (this.IsProxyRunning())
                    {
                        this.SendProfile();
                    }
                }
            }
            else if (!this._initialstate.allvalid)
            {
                // Still gathering the initial values: the next query is sent and no writes are
                // attempted, because desired defaults are filled by SetInitialState only as values
                // arrive.
                this.GetDeviceCurrentState();
                return;
            }

            if (this._initialstate.allvalid)
            {
                this.WriteDesiredDeviceState();
            }

            // The second half of the close sequence. Once the mode reply matches desired, the form
            // closes without waiting for the kill timer. This Close passes FormClosing because
            // _closing is already set.
            if (this._closing && this._currentstate.mode == this._desiredstate.mode)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Routes the packet just read. Touches are sent to clients, or start the proxy when none
        /// are registered, in which case the touch itself is dropped. Command replies update state,
        /// status packets are forwarded, and reset packets force a resync. Packets that arrive when
        /// no device is open are ignored.
        /// </summary>
        private void HandleRead()
        {
            FormService._lastRead = DateTime.Now;
            try
            {
                if (_device != null)
                {
                    if (this._readdata.IsTouch)
                    {
                        if (this._clients.Count < 1)
                        {
                            this.InitProxyAndConsentMon();
                        }
                        else
                        {
                            this.SendMultiTouch();
                        }
                    }
                    else if (this._readdata.IsCommand)
                    {
                        HandleCommand();
                    }
                    else if (this._readdata.IsStatus)
                    {
                        HandleStatus();
                    }
                    else if (this._readdata.IsReset)
                    {
                        HandleReset();
                    }
                    else
                    {
                        HandleDefault();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void HandleDefault()
        {
        }

        private void HandleReset()
        {
            // A device reset leaves the cached current values untrusted. With the initial state
            // already complete, SyncState goes straight to writing the desired values back.
            this._currentstate.allvalid = false;
            this.SyncState();
        }

        private void HandleStatus()
        {
            this.SendStatus(this._readdata.Status);
        }

        /// <summary>
        /// Stores each reply in the current state and flags a change. Once the initial state is
        /// complete, a value that still differs from desired gets its status reset, so
        /// WriteDesiredDeviceState retries it. The change flag is dropped because the field has not
        /// settled. For example, current 3, reply 5, desired 7 leads to TIME 7 being sent again,
        /// while desired 5 keeps the flag and the profile is sent.
        /// </summary>
        private void HandleCommand()
        {
            switch (this._readdata.Command)
            {
                case PACKET_COMMAND.PACKET_COMMAND_MODEL:
                    this._currentstate.model = (byte)this._readdata.Model;
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_SERIAL:
                    this._currentstate.serial = this._readdata.Serial;
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_FIRMWARE:
                    this._currentstate.fwmajor = this._readdata.Major;
                    this._currentstate.fwminor = this._readdata.Minor;
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_HARDWARE:
                    this._currentstate.hwCapability = this._readdata.Hardware;
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_MODE:
                    if ((byte)this._currentstate.mode != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.mode.Equals(this._desiredstate.mode))
                        {
                            this._currentstate.modeStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_TIME:
                    if (this._currentstate.buzzertime != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.buzzertime = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.buzzertime.Equals(this._desiredstate.buzzertime))
                        {
                            this._currentstate.buzzertimeStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_TONE:
                    if (this._currentstate.buzzertone != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.buzzertone = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.buzzertone.Equals(this._desiredstate.buzzertone))
                        {
                            this._currentstate.buzzertoneStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_DBLCLK:
                    if (this._currentstate.doubleclick != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.doubleclick = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.doubleclick.Equals(this._desiredstate.doubleclick))
                        {
                            this._currentstate.doubleclickStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_DRAG:
                    if (this._currentstate.dragthreshold != this._readdata.DataUshort)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.dragthreshold = this._readdata.DataUshort;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.dragthreshold.Equals(this._desiredstate.dragthreshold))
                        {
                            this._currentstate.dragthresholdStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_RTCLK:
                    if (this._currentstate.rightclickdelay != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.rightclickdelay = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.rightclickdelay.Equals(this._desiredstate.rightclickdelay))
                        {
                            this._currentstate.rightclickdelayStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_CALIB:
                    if (this._currentstate.calibration != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.calibration = this._readdata.DataByte;
                    // Whatever the device reports, both current and desired calibration end at 0,
                    // so calibration never stays pending. SendProfile clears the requested value
                    // to match.
                    if (this._currentstate.calibration == 0) //Reset Calibration default to 0 as the originanl value always 0 as request. 
                        this._desiredstate.calibration = 0;
                    if (this._currentstate.calibration != 0)
                    { //calibration value is reset if it's not 0, resync with desiredstate 
                        this._currentstate.calibration = 0;
                        this._desiredstate.calibration = 0;
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_KEY:
                    if (this._currentstate.calibrationkey != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.calibrationkey = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.calibrationkey.Equals(this._desiredstate.calibrationkey))
                        {
                            this._currentstate.calibrationkeyStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
                case PACKET_COMMAND.PACKET_COMMAND_STROKE:
                    if (this._currentstate.calibrationstroke != this._readdata.DataByte)
                    {
                        this._isNewState = true;
                    }
                    this._currentstate.calibrationstroke = this._readdata.DataByte;
                    if (this._initialstate.allvalid)
                    {
                        if (!this._currentstate.calibrationstroke.Equals(this._desiredstate.calibrationstroke))
                        {
                            this._currentstate.calibrationstrokeStatus.Reset();
                            this._isNewState = false;
                        }
                    }
                    break;
            }

            // SyncState sends the next query or write that this reply has unblocked; the profile
            // update follows only when sending is allowed.
            this.SyncState();

            if (this._bCanSendProfile)
            {
                UpdateProfile();
            }
            return;
        }

        /// <summary>
        /// Builds a MultisInfo message only when the first touch is down, touching or up. Slot 1
        /// starts at 0x8001, with 0x2 added on down and 0x4 on up (up gives 0x8005). Slot 2 stays a
        /// zero point with 0x8000 unless the packet holds two touches, in which case it is built
        /// the same way.
        /// </summary>
        private void SendMultiTouch()
        {
            try
            {
                if (
                    (this._readdata.Touch1 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_DOWN) ||
                    (this._readdata.Touch1 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_TOUCHING) ||
                    (this._readdata.Touch1 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UP)
                    )
                {
                    MultisInfo multitouchs = new MultisInfo();

                    /* send touch second so these touch events are encapsulated */
                    multitouchs.hotspot2 = new Point(0, 0);
                    multitouchs.hotsize2 = new Point(0, 0);
                    multitouchs.touchevent2 = 0x8000;

                    multitouchs.hotspot1 = new Point(this._readdata.Touch1X, this._readdata.Touch1Y);
                    multitouchs.hotsize1 = new Point(this._readdata.Touch1W, this._readdata.Touch1H);
                    multitouchs.touchevent1 = 0x8001;
                    if (this._readdata.Touch1 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_DOWN)
                    {
                        multitouchs.touchevent1 |= 0x2;
                    }
                    if (this._readdata.Touch1 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UP)
                    {
                        multitouchs.touchevent1 |= 0x4;
                    }
                    if (this._readdata.IsTwoTouch)
                    {
                        multitouchs.hotspot2 = new Point(this._readdata.Touch2X, this._readdata.Touch2Y);
                        multitouchs.hotsize2 = new Point(this._readdata.Touch2W, this._readdata.Touch2H);
                        multitouchs.touchevent2 = 0x8001;
                        if (this._readdata.Touch2 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_DOWN)
                        {
                            multitouchs.touchevent2 |= 0x2;
                        }
                        if (this._readdata.Touch2 == PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UP)
                        {
                            multitouchs.touchevent2 |= 0x4;
                        }
                    }
                    string message = Utility.ConvertToXml<MultisInfo>(multitouchs);
                    if (!string.IsNullOrEmpty(message))
                    {
                        this.SendAsynchronous(message);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a remoting thread. Invoke marshals the call to OnEndReceive on the UI thread and
        /// waits for its bool result. Any exception, including an Invoke on a form whose handle is
        /// gone, returns false to the caller.
        /// </summary>
        private bool OnBeginReceive(Guid sender, string message)
        {
            bool ret;
            try
            {
                ret = (bool)base.Invoke(this._transactionevent, new object[] { sender, message });
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// A message from any Guid other than _server registers that client if it is new, then is
        /// processed. From _server, only an empty message means something: SendSynchronous sends
        /// one when no clients remain, and it restores the OEM defaults. Always returns true.
        /// </summary>
        private bool OnEndReceive(Guid sender, string message)
        {
            // Sender is coming from Proxy 
            if (!this._server.Equals(sender))
            {
                int clients = 0;
                lock (this._clients)
                {
                    if (!this._clients.Contains(sender))
                    {
                        this._clients.Add(sender);
                    }
                    if (this._clients.Count > 0)
                    {
                        clients = this._clients.Count;
                    }
                }

                if (clients > 0)
                {
                    this.ProcessMessage(message);
                }
            }
            // Sender is coming from Service        
            else
            {
                // If message is empty; it is a "restore" message coming from Service
                if (string.IsNullOrEmpty(message))
                {
                    this.Restore(this._oemdefault);
                }
            }

            return true;
        }

        // Callback from proxy interface
        private void ProcessMessage(string message)
        {
            try
            {
                CommandsInfo command = Utility.ConvertToObject<CommandsInfo>(message);
                if (command != null)
                {
                    if (command.typeguid.Equals(new Guid(Prop.commandsinfoguidstring)))  // command
                    {
                        this.OnProcessCmd(command);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(message) && message.Equals(COMMAND.APPREQ.ToString()))
                    {
                        this.SyncProxyApp(5000);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts a fresh session with the device. Both states are marked incomplete so every field
        /// is gathered again, and desired is seeded from the OEM entry. The read loop is started by
        /// handling the leftover packet, whose NONE command matches no case in HandleCommand. Then
        /// the first field is requested; the pending-write flag stops this request if SyncState
        /// already sent one.
        /// </summary>
        private void OnDeviceArrived()
        {
            this._initialstate.allvalid = false;
            this._currentstate.allvalid = false;
            this._readdata.Command = PACKET_COMMAND.PACKET_COMMAND_NONE;

            this.SetOemSettings();

            this.OnRead();
            this.GetDeviceCurrentState();
        }

        private void OnDeviceRemoved()
        {
        }

        /// <summary>
        /// RESTORE writes the OEM defaults back. SETVALUE installs the client's profile and starts
        /// writing if anything differs; otherwise the unchanged profile is sent back as the answer.
        /// GETOEM makes the OEM state the requested profile, which desired does not pick up, and
        /// sends it when allowed. LBINPUT is passed to the device.
        /// </summary>
        private void OnProcessCmd(CommandsInfo ci)
        {
            _command = ci.command;
            switch (ci.command)
            {
                case COMMAND.RESTORE:
                    Restore(this._oemdefault);
                    break;

                case COMMAND.SETVALUE:
                    var profile = Utility.ConvertToObject<ProfileInfo>(ci.xmlData);

                    if (profile == null)
                        break;

                    _profile.CurrentProfile = profile;

                    /* 
                     * if there is a desired setting we need to set the device
                     * to and we can actually call set registry operations. if not,
                     * we can return the current profile back to the client 
                     */
                    if (this.StoreRequestedProfile())
                    {
                        this.SyncState();
                    }
                    else
                    {
                        this.SendProfile();
                    }
                    break;

                case COMMAND.GETOEM:

                    if (this._currentstate.allvalid)
                    {
                        _profile.StoreDeviceState(DeviceStateType.REQUEST, this._oemdefault);

                        if (!this._bCanSendProfile)
                        {
                            break;
                        }

                        this.SendProfile(); //re send the OEM default
                        this._bRequestedOEM = false;
                    }
                    this.SyncState();
                    break;

                case COMMAND.LBINPUT:
                    LBInfo lbInfo = Utility.ConvertToObject<LBInfo>(ci.xmlData);

                    if (lbInfo != null)
                        this.ProcessLbInfo(lbInfo);
                    break;
            }

            return;
        }

        /// <summary>
        /// Builds a digitizer or mouse LBACK packet from the client's data and writes it with no
        /// request status. It is dropped if a command is still waiting for its reply.
        /// </summary>
        private void ProcessLbInfo(LBInfo lbInfo)
        {
            DEVICE_PACKET packet = new DEVICE_PACKET();
            packet.DeviceId = _currentDevice.ProductId;
            if (lbInfo.IdType == LB_TOUCHID.DIGITID) //Touchid
            {
                packet.Command = PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK;
            }
            else//Mouseid
            {
                packet.Command = PACKET_COMMAND.PACKET_COMMAND_MOUSE_LBACK;
            }

            LBACK_DATA lbd = new LBACK_DATA();
            lbd.Initialize(lbInfo.LbProp, lbInfo.Pos);
            packet.DataLBack = lbd;

            this.Write(packet, null);
        }

        /// <summary>
        /// Runs on the thread pool. Under the _clients lock, it calls each client at an ipc URI
        /// built from its Guid; a client whose call throws is removed. The result is that of the
        /// last client that answered. For example, with clients A and B, where A throws and B
        /// returns true, the result is true with one client left.
        /// </summary>
        private bool SendSynchronous(Guid sender, string message)
        {
            bool ret = false;
            int totalclients = 0;
            ArrayList unreachableClients;
            string uri;
            Transaction clientTransaction;
            lock (this._clients)
            {
                unreachableClients = new ArrayList();
                foreach (Guid clientGuid in this._clients)
                {
                    try
                    {
                        uri = "ipc://" + clientGuid.ToString().ToLowerInvariant() + "/" + Prop.adminObjectUri;
                        clientTransaction = (Transaction)Activator.GetObject(typeof(Transaction), uri);

                        if (clientTransaction != null)
                        {
                            ret = clientTransaction.Send(sender, message);
                        }
                    }
                    catch (Exception)
                    {
                        unreachableClients.Add(clientGuid);
                    }
                }

                foreach (Guid removeClientGuid in unreachableClients)
                {
                    this._clients.Remove(removeClientGuid);
                }

                totalclients = this._clients.Count;
            }

            // With every client gone, an empty message is sent to this process's own Guid, which
            // OnEndReceive treats as a restore of the OEM defaults.
            if (totalclients < 1)
            {
                this.OnBeginReceive(this._server, string.Empty);
            }
            return ret;
        }

        /// <summary>
        /// EndInvoke is required to complete a delegate BeginInvoke and release its resources.
        /// </summary>
        private static void SendCallback(IAsyncResult ar)
        {
            Transaction.SendDelegate d = (Transaction.SendDelegate)ar.AsyncState;
            d.EndInvoke(ar);
        }

        /// <summary>
        /// Runs SendSynchronous through delegate BeginInvoke, so the UI thread never waits on
        /// remoting calls to clients.
        /// </summary>
        private void SendAsynchronous(string message)
        {
            Transaction.SendDelegate d = new Transaction.SendDelegate(this.SendSynchronous);
            d.BeginInvoke(this._server, message, new AsyncCallback(FormService.SendCallback), d);
        }

        /// <summary>
        /// Stops the consent monitor and unhooks its handler. It then kills every process with the
        /// proxy's name; Process.GetProcessesByName returns matches from all sessions. Kill
        /// failures are ignored, one process at a time.
        /// </summary>
        public void UnInitProxyAndConsentMon()
        {
            if (this.pConsentMon != null)
            {
                this.pConsentMon.Stop();
                this.pConsentMon.Notify -= new ProcMonitor.ProcNotification(this.ConsentMon_Notify);
            }

            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(ProxyAppName);
            foreach (System.Diagnostics.Process proc in processes)
            {
                try
                {
                    proc.Kill();
                    proc.Dispose();
                }
                catch (Exception)
                {
                }
            }
            Array.Clear(processes, 0, processes.Length);
        }

        /// <summary>
        /// True only outside session 0, when a proxy process exists in this session, the consent
        /// monitor exists, and at least one client has registered.
        /// </summary>
        internal bool IsProxyRunning()
        {
            uint currentSessionId = NativeMethods.CurrentSessionId();
            int dwProcId = 0;
            if (currentSessionId > 0)
            {
                dwProcId = ProcMonitor.GetProcessIdByName(ProxyAppName, currentSessionId);
            }
            return ((dwProcId != 0) && (this.pConsentMon != null) && (this._clients.Count > 0));
        }

        /// <summary>
        /// Launches the proxy into the current session at most once per five seconds. For example,
        /// after a launch at t=0 s, a call at t=3 s is skipped and one at t=6 s launches again.
        /// Only a nonzero result from StartProcessAsUser is recorded as a launch, so a failed
        /// attempt may be retried on the next call.
        /// </summary>
        internal void CheckProxy()
        {
            lock (this)
            {
                try
                {
                    /* 5 seconds have passed since our last launch */
                    if (DateTime.Now.Subtract(_lastLaunch).TotalSeconds > 5)
                    {
                        /* launch the proxy process on current session */
                        uint sessionId = NativeMethods.CurrentSessionId();
                        if (NativeMethods.StartProcessAsUser(sessionId, "HPTSEnProxy.exe", string.Empty, this._clients.Count > 0) != 0)
                        {
                            this._lastLaunch = DateTime.Now;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates and starts the consent monitor only the first time, then schedules a proxy check
        /// after 100 ms.
        /// </summary>
        private void InitProxyAndConsentMon()
        {
            if (this.pConsentMon == null)
            {
                this.pConsentMon = new ProcMonitor("consent", 1000);
                this.pConsentMon.Notify += new ProcMonitor.ProcNotification(this.ConsentMon_Notify);
                this.pConsentMon.Start();
            }

            this.SyncProxyApp(100);
        }

        /// <summary>
        /// A true status means the prompt process is present and maps to SESSION_UAC_ON; false maps
        /// to SESSION_UAC_OFF.
        /// </summary>
        private void ConsentMon_Notify(bool bStatus, int procId)
        {
            this.RestoreToNormal(bStatus ? SPECIALEVENT.SESSION_UAC_ON : SPECIALEVENT.SESSION_UAC_OFF);
        }

        /// <summary>
        /// Hooks FireProxySync on first use, then runs it on the thread pool unless a sync is
        /// already in flight. The same delegate instance is locked here and in
        /// SyncProxyApp_Callback.
        /// </summary>
        private void SyncProxyApp(int delay)
        {
            if (OnSyncProxyApp == null)
            {
                this.OnSyncProxyApp += new DelegateSyncApp(this.FireProxySync);
            }

            if ((this.OnSyncProxyApp != null) && (!bfired))
            {
                lock (this.OnSyncProxyApp)
                {
                    bfired = true;
                    this.OnSyncProxyApp.BeginInvoke(delay, new AsyncCallback(FormService.SyncProxyApp_Callback), this.OnSyncProxyApp);
                }
            }
        }

        /// <summary>
        /// The delay is spent sleeping on a thread-pool thread, so the UI thread keeps handling
        /// device packets meanwhile.
        /// </summary>
        private void FireProxySync(int delay)
        {
            System.Threading.Thread.Sleep(delay);

            this.CheckProxy();
        }

        /// <summary>
        /// The gate is cleared before EndInvoke, so an exception rethrown by EndInvoke cannot leave
        /// later syncs blocked.
        /// </summary>
        private static void SyncProxyApp_Callback(IAsyncResult ar)
        {
            DelegateSyncApp d = (DelegateSyncApp)ar.AsyncState;

            lock (d)
            {
                bfired = false;
            }
            d.EndInvoke(ar);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form never shows: opacity 0, zero client height, placed at -999,-999, with no icon.
        /// It exists to own the window handle that receives device notifications and that Invoke
        /// marshals onto.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._killtimer = new Timer(this.components);
            this.SuspendLayout();
            // 
            // _killtimer
            // 
            this._killtimer.Interval = KILL_TIME;
            this._killtimer.Tick += new EventHandler(this._killtimer_Tick);
            // 
            // FormService
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(152, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Location = new System.Drawing.Point(-999, -999);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormService";
            this.Opacity = 0;
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Form1";
            this.Load += new EventHandler(this.Form1_Load);
            this.FormClosed += new FormClosedEventHandler(this.Form1_FormClosed);
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Signature of the handlers that ReadCallback and WriteCallback run on the UI thread.
        /// </summary>
        public delegate void DeviceDelegate();

        /// <summary>
        /// Raised by Initialize instead of opening a device, when running as LocalSystem or when
        /// the identity check fails outside the form host.
        /// </summary>
        public delegate void FormIsLoadedDelegate();

        /// <summary>
        /// Takes the delay in milliseconds that FireProxySync sleeps before checking the proxy.
        /// </summary>
        public delegate void DelegateSyncApp(int delay);
    }
}
