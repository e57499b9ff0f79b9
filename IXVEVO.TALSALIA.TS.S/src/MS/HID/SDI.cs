/*
 * Declares device-level calls of hid.dll that act on a device handle already opened as a file,
 * plus a SafeHandle type that owns a device's preparsed data. The handle's constructor obtains the
 * data through HidD_GetPreparsedData, and releasing it calls HidD_FreePreparsedData. HidP_GetCaps
 * in the parsing declarations takes this handle type directly. Boolean results are marshalled from
 * one byte, and because SetLastError is on, a false result can be explained with
 * Marshal.GetLastWin32Error.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace IXVEVO.TALSALIA.MS.HID
{
    /// <summary>
    /// Simple Device Interface
    /// </summary>
    public static class SDI
	{
        /// <summary>
        /// Confgiures the HID for HidD_FlushQueue
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_FlushQueue(SafeFileHandle HidDeviceObject);

        [DllImport("hid.dll", SetLastError = true), ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail), SuppressUnmanagedCodeSecurity]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_FreePreparsedData(IntPtr PreparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetAttributes(SafeFileHandle HidDeviceObject, ref HIDD_ATTRIBUTES Attributes);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetConfiguration(SafeFileHandle HidDeviceObject, out HIDD_CONFIGURATION Configuration, uint ConfigurationLength);

        /// <summary>
        /// The first byte of the buffer must hold the report ID before the call; the buffer is
        /// passed through its first element and ReportBufferLength is the array's full length.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetFeature(SafeFileHandle HidDeviceObject, out byte ReportBuffer, uint ReportBufferLength);

        /// <summary>
        /// Returns the interface class GUID used to enumerate HID devices; there is no result to
        /// check.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern void HidD_GetHidGuid(out Guid HidGuid);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetIndexedString(SafeFileHandle HidDeviceObject, uint StringIndex, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetInputReport(SafeFileHandle HidDeviceObject, out byte ReportBuffer, uint ReportBufferLength);

        /// <summary>
        /// The string calls write a wide-character string, so BufferLength is in bytes and the
        /// bytes decode as UTF-16.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetManufacturerString(SafeFileHandle HidDeviceObject, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetMsGenreDescriptor(SafeFileHandle HidDeviceObject, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetNumInputBuffers(SafeFileHandle HidDeviceObject, out uint NumberBuffers);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetPhysicalDescriptor(SafeFileHandle HidDeviceObject, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetPreparsedData(SafeFileHandle HidDeviceObject, out SafePreparsedDataHandle PreparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetProductString(SafeFileHandle HidDeviceObject, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_GetSerialNumberString(SafeFileHandle HidDeviceObject, out byte Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_SetConfiguration(SafeFileHandle HidDeviceObject, ref HIDD_CONFIGURATION Configuration, uint ConfigurationLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_SetFeature(SafeFileHandle HidDeviceObject, ref byte ReportBuffer, uint ReportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_SetNumInputBuffers(SafeFileHandle HidDeviceObject, uint NumberBuffers);

        [DllImport("hid.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HidD_SetOutputReport(SafeFileHandle HidDeviceObject, ref byte ReportBuffer, uint ReportBufferLength);

        #region Structures used for SDI
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDD_ATTRIBUTES
        {
            public uint Size;
            public ushort VendorID;
            public ushort ProductID;
            public ushort VersionNumber;

            public void InitializeStructure()
            {
                // Size must be set before HidD_GetAttributes; the fields total 10 bytes and Pack =
                // 4 pads the struct to 12, which is what Marshal.SizeOf returns here.
                this.Size = (uint)Marshal.SizeOf(this);
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDD_CONFIGURATION
        {
            public IntPtr cookie;
            public uint size;
            public uint RingBufferSize;
        }
        #endregion

        /// <summary>
        /// Safe handle definitions
        /// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
		public sealed class SafePreparsedDataHandle : SafeHandle
		{
			/// <summary>
			/// The raw handle starts as zero and stays zero if HidD_GetPreparsedData returns false
			/// or anything throws, because the catch swallows every exception, so callers must test
			/// IsInvalid before use.
			/// </summary>
			public SafePreparsedDataHandle(SafeFileHandle hFile) : base(IntPtr.Zero, true)
			{
				try
				{
                    // Filled by the marshaller through the private parameterless constructor,
                    // which out SafeHandle parameters require.
                    SafePreparsedDataHandle tih;
					if (SDI.HidD_GetPreparsedData(hFile, out tih))
					{
						bool success = false;
						// The work sits in the finally of an empty try so an asynchronous
						// exception cannot split it; DangerousAddRef raises tih's reference count,
						// and the raw pointer is copied into this handle only when that succeeds.
						RuntimeHelpers.PrepareConstrainedRegions();
						try{}
						finally
						{
							tih.DangerousAddRef(ref success);
							if (success)
							{
								SetHandle(tih.DangerousGetHandle());
							}
						}
					}
				}
				catch (Exception) {}
			}

            /// <summary>
            /// Used only when the runtime creates an instance for an out parameter.
            /// </summary>
            private SafePreparsedDataHandle() : base(IntPtr.Zero, true) {}

			public override bool IsInvalid
			{
				// Zero is the only invalid raw value, so a constructor that failed leaves an
				// invalid handle.
				get { return IsClosed || handle == IntPtr.Zero; }
			}

			[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
			protected override bool ReleaseHandle()
			{
				// Frees the native block through hid.dll; a false return tells the runtime that
				// the release failed.
				return SDI.HidD_FreePreparsedData(handle);
			}
		}
    }
}
