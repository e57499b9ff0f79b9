using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace IXVEVO.TALSALIA.MS.KERNEL32
{
    public static class WINBASE
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            uint nLength;
            public IntPtr lpSecurityDescriptor;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bInheritHandle;

            public void InitializeStructure()
            {
                this.nLength = (uint)Marshal.SizeOf(this);
            }
        }

        public enum FILE_DISPOSITION : uint
        {
            OPEN_EXISTING = 3,
        }

        [Flags]
        public enum FILE_FLAGS : uint
        {
            NORMAL = WINNT.FILE_ATTRIBUTES.FILE_ATTRIBUTE_NORMAL,
            OVERLAPPED = 0x40000000,
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(
            string lpFileName,
            WINNT.FILE_ACCESS dwDesiredAccess,
            WINNT.FILE_SHARE dwShareMode,
            ref SECURITY_ATTRIBUTES lpSecurityAttributes,
            FILE_DISPOSITION dwCreationDisposition,
            FILE_FLAGS dwFlagsAndAttributes,
            SafeFileHandle hTemplateFile);
    }
}
