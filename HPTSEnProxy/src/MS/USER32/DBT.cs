using System;
using System.Runtime.InteropServices;

namespace IXVEVO.TALSALIA.MS.USER32
{
    public static class DBT
    {
        #region Device notification
        // wParam
        public const int WM_DEVICECHANGE = 0x0219;

        public enum DBT_WM_DEVICECHANGE : uint
        {
            DBT_DEVICEARRIVAL = 0x8000,            // system detected a new device
            DBT_DEVICEQUERYREMOVE = 0x8001,    // wants to remove, may fail
            DBT_DEVICEQUERYREMOVEFAILED = 0x8002,   // removal aborted
            DBT_DEVICEREMOVEPENDING = 0x8003,   // about to remove, still avail.
            DBT_DEVICEREMOVECOMPLETE = 0x8004,   // device is gone
            DBT_DEVICETYPESPECIFIC = 0x8005,   // type specific event

            // User-defined events
            DBT_CUSTOMEVENT = 0x8006,   // user-specified event

            // System-defined events

            // Events from WinUser.h (include manually)
            DBT_DEVNODES_CHANGED = 0x0007,  // [System-defined event] send when device are added or removed see remarks
            DBT_QUERYCHANGECONFIG = 0x0017,	// [System-defined event] Because the configuration of the system is about to change because of a dock or undock, an application can return TRUE to allow the dock or undock to proceed, or it can return BROADCAST_QUERY_DENY to cancel the dock or undock. 
            DBT_CONFIGCHANGED = 0x0018,	// [System-defined event] The dock or undock has been completed, and the system has assigned new hardware profile and resources
            DBT_CONFIGCHANGECANCELED = 0x0019,	// [System-defined event] Cancels a dock or undock, but the hardware configuration has not changed.
            DBT_USERDEFINED = 0xFFFF	// [System-defined event] A window message used internally by the device monitor

            // remarks
            /* You should always specify the primary type and any more specific types. Specifying only
             * the primary type can create unexpected user experiences when the device is removed. 
             * if you have any device type specific code you need to add the code based on the DBT_DEVTYP*/
        }

        /// <summary>
        /// Device Broadcast header. contains 
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            uint dbch_size;        // size of the structure
            public uint dbch_devicetype; // device broadcast type
            uint dbch_reserved;

            public void InitializeStructure()
            {
                this.dbch_size = (uint)Marshal.SizeOf(this);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HANDLE
        {
            uint dbch_size;        // size of the structure
            uint dbch_devicetype; // device broadcast type
            uint dbch_reserved;
            public WINUSER.SafeDeviceNotificationHandle dbch_handle;

            public WINUSER.SafeDeviceNotificationHandle dbch_hdevnotify;

            public void InitializeStructure()
            {
                this.dbch_size = (uint)Marshal.SizeOf(this);
                this.dbch_devicetype = (uint)DBT_DEVTYP.DBT_DEVTYP_HANDLE;
            }
        }

        public enum DBT_DEVTYP : uint
        {
            DBT_DEVTYP_OEM = 0,
            DBT_DEVTYP_DEVNODE = 1,
            DBT_DEVTYP_VOLUME = 2,
            DBT_DEVTYP_PORT = 3,
            DBT_DEVTYP_NET = 4,
            DBT_DEVTYP_DEVICEINTERFACE = 5,
            DBT_DEVTYP_HANDLE = 6
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            //DEV_BROADCAST_HDR header
            uint dbch_size;        // size of the structure
            uint dbch_devicetype; // device broadcast type
            uint dbch_reserved;
            //end -- DEV_BROADCAST_HDR header
            public Guid dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
            string dbcc_name;

            public void InitializeStructure()
            {
                this.dbch_size = (uint)Marshal.SizeOf(this);
                this.dbch_devicetype = (uint)DBT_DEVTYP.DBT_DEVTYP_DEVICEINTERFACE;
                this.dbcc_name = String.Empty;
            }
            public Int32 Offset()
            {
                return (Marshal.SizeOf(typeof(uint)) * 3)
                    + Marshal.SizeOf(typeof(Guid));
            }
            public Int32 Length()
            {
                return ((int)this.dbch_size - this.Offset())
                    / (2 / Marshal.SizeOf(typeof(char)));
            }
        }


        #endregion
    }
}
