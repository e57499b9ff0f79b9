/*
 * Looks up the path of a present HID interface and lets a form watch HID interfaces arrive and
 * leave. SetupAPI enumerates the interfaces of the HID class, and each one's device path is read
 * from its interface detail. Each path is opened with no access rights, and its vendor, product
 * and version attributes and its top-level caps are compared with the requested values. The first
 * match is returned lowercased. The same HID class guid filters the WM_DEVICECHANGE registration.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

using IXVEVO.TALSALIA.MS.HID;
using IXVEVO.TALSALIA.MS.KERNEL32;
using IXVEVO.TALSALIA.MS.SETUPAPI;
using IXVEVO.TALSALIA.MS.USER32;

namespace IXVEVO.TALSALIA.TS.HID
{
    /// <summary>
    /// Finding the touch controller among the HID interfaces, and watching them come and go
    /// </summary>
    public static class HID
    {
        /// <summary>
        /// Tells RegisterDeviceNotification that the recipient handle is a window.
        /// </summary>
        private const uint DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        /// <summary>
        /// Asks HID.dll for the HID interface class guid, which serves as both the enumeration
        /// class and the notification filter.
        /// </summary>
        public static Guid HIDGuid()
        {
            Guid guid;
            SDI.HidD_GetHidGuid(out guid);
            return guid;
        }

        /// <summary>
        /// The path, lowercased, of the first present HID interface whose attributes and caps match
        /// all seven values, or empty.
        /// </summary>
        public static string FindFirstHIDDevice(ushort vid, ushort pid, ushort rev, ushort usage, ushort page, ushort input, ushort output)
        {
            Guid hidGuid = HIDGuid();
            IntPtr devices = SETUPAPI.SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero,
                SETUPAPI.DIGCF.DIGCF_PRESENT | SETUPAPI.DIGCF.DIGCF_DEVICEINTERFACE);
            // SetupDiGetClassDevs reports failure as INVALID_HANDLE_VALUE (-1), so both it and
            // zero mean no list.
            if (devices == IntPtr.Zero || devices == new IntPtr(-1))
            {
                return string.Empty;
            }

            try
            {
                SETUPAPI.SP_DEVICE_INTERFACE_DATA data = new SETUPAPI.SP_DEVICE_INTERFACE_DATA();
                data.InitializeStructure();
                // The loop ends when SetupDiEnumDeviceInterfaces returns false, as it does past
                // the last index; interfaces without a path or that don't match are skipped.
                for (uint index = 0; SETUPAPI.SetupDiEnumDeviceInterfaces(devices, IntPtr.Zero, ref hidGuid, index, ref data); ++index)
                {
                    string path = InterfacePath(devices, ref data);
                    if (!string.IsNullOrEmpty(path) && Matches(path, vid, pid, rev, usage, page, input, output))
                    {
                        return path.ToLowerInvariant();
                    }
                }
            }
            finally
            {
                // The list is destroyed on every exit, including the return from inside the loop.
                SETUPAPI.SetupDiDestroyDeviceInfoList(devices);
            }
            return string.Empty;
        }

        private static string InterfacePath(IntPtr devices, ref SETUPAPI.SP_DEVICE_INTERFACE_DATA data)
        {
            uint size;
            // This first call passes no buffer and only learns the required size, so its expected
            // failure result is ignored.
            SETUPAPI.SetupDiGetDeviceInterfaceDetail(devices, ref data, IntPtr.Zero, 0, out size, IntPtr.Zero);
            if (size == 0)
            {
                return null;
            }

            IntPtr detail = Marshal.AllocHGlobal((int)size);
            try
            {
                // cbSize must hold the size of the fixed detail structure, not the allocated size,
                // or the second call fails.
                Marshal.WriteInt32(detail, SETUPAPI.DeviceInterfaceDetailSize());
                if (SETUPAPI.SetupDiGetDeviceInterfaceDetail(devices, ref data, detail, size, out size, IntPtr.Zero))
                {
                    // DevicePath follows the 4-byte cbSize field, so the string is read from
                    // offset 4.
                    return Marshal.PtrToStringAuto(new IntPtr(detail.ToInt64() + 4));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(detail);
            }
            return null;
        }

        private static bool Matches(string path, ushort vid, ushort pid, ushort rev, ushort usage, ushort page, ushort input, ushort output)
        {
            WINBASE.SECURITY_ATTRIBUTES securityAttributes = new WINBASE.SECURITY_ATTRIBUTES();
            securityAttributes.InitializeStructure();

            // no access is needed to read the attributes and caps
            using (SafeFileHandle file = WINBASE.CreateFile(path, (WINNT.FILE_ACCESS)0,
                WINNT.FILE_SHARE.FILE_SHARE_READ | WINNT.FILE_SHARE.FILE_SHARE_WRITE, ref securityAttributes,
                WINBASE.FILE_DISPOSITION.OPEN_EXISTING, WINBASE.FILE_FLAGS.NORMAL, new SafeFileHandle(IntPtr.Zero, true)))
            {
                // A device that can't be opened, for example one held exclusively, counts as no
                // match.
                if (file.IsInvalid)
                {
                    return false;
                }

                SDI.HIDD_ATTRIBUTES attributes = new SDI.HIDD_ATTRIBUTES();
                attributes.InitializeStructure();
                // Attributes are checked first, so preparsed data is fetched only for devices with
                // the right vendor, product and version.
                if (!SDI.HidD_GetAttributes(file, ref attributes)
                    || attributes.VendorID != vid || attributes.ProductID != pid || attributes.VersionNumber != rev)
                {
                    return false;
                }

                using (SDI.SafePreparsedDataHandle preparsed = new SDI.SafePreparsedDataHandle(file))
                {
                    PI.HIDP_CAPS caps;
                    if (preparsed.IsInvalid || PI.HidP_GetCaps(preparsed, out caps) != (int)PI.HIDP_STATUS.HIDP_STATUS_SUCCESS)
                    {
                        return false;
                    }
                    // All four caps must be equal, and the report lengths include the report id
                    // byte. For example, an expected input of 64 rejects a device reporting 65.
                    return caps.Usage == usage && caps.UsagePage == page
                        && caps.InputReportByteLength == input && caps.OutputReportByteLength == output;
                }
            }
        }

        /// <summary>
        /// Registers the window for arrivals and removals of HID interfaces (WM_DEVICECHANGE).
        /// </summary>
        public static WINUSER.SafeDeviceNotificationHandle RegisterHIDDeviceNotification(Form form)
        {
            DBT.DEV_BROADCAST_DEVICEINTERFACE filter = new DBT.DEV_BROADCAST_DEVICEINTERFACE();
            filter.InitializeStructure();
            filter.dbcc_classguid = HIDGuid();
            // Reading form.Handle creates the window handle if it doesn't exist yet.
            return WINUSER.RegisterDeviceNotification(form.Handle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
        }
    }
}
