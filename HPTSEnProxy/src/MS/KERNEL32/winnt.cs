/*
 * Mirrors Win32 access-mask, file attribute and share-mode values as uint constants and flag
 * enums, so they fit unsigned DWORD mask parameters. Specific file rights sit in the low bits and
 * standard rights in bits 16 to 20. The generic masks are built by OR-ing the two groups and then
 * exposed through the FILE_ACCESS enum.
 */
using System;


namespace IXVEVO.TALSALIA.MS.KERNEL32
{
	public static class WINNT
	{
        //
        //  File Access Rights
        //

		public const uint FILE_READ_DATA = 0x00000001;    // file & pipe
		/// <summary>
		/// Several names share one bit, and the right it grants depends on whether the handle is a
		/// file, directory or pipe; FILE_LIST_DIRECTORY reuses FILE_READ_DATA's bit.
		/// </summary>
		public const uint FILE_LIST_DIRECTORY = 0x00000001;    // directory

		/// <summary>
		/// The aliases below repeat bits 0x2 and 0x4 with different meanings for files, directories
		/// and named pipes, so testing a mask for one name also matches its aliases.
		/// </summary>
		public const uint FILE_WRITE_DATA	/* 00000002 */   = 0x00000002; // file & pipe
		public const uint FILE_ADD_FILE	/* 00000002 */	       = 0x00000002; // directory
		public const uint FILE_APPEND_DATA	/* 00000004 */   = 0x00000004; // file
		public const uint FILE_ADD_SUBDIRECTORY /* 00000004 */ = 0x00000004; // directory
		public const uint FILE_CREATE_PIPE_INSTANCE /* 00000004 */ = 0x00000004; // named pipe

		public const uint FILE_READ_EA	/* 00000008 */	  = 0x00000008; // file & directory
		public const uint FILE_WRITE_EA	/* 00000010 */	  = 0x00000010; // file & directory

		public const uint FILE_EXECUTE	/* 00000020 */	      = 0x00000020; // file
		public const uint FILE_TRAVERSE	/* 00000020 */	      = 0x00000020; // directory

		public const uint FILE_DELETE_CHILD	/* 00000040 */	  = 0x00000040; // directory

		public const uint FILE_READ_ATTRIBUTES	/* 00000080 */  = 0x00000080; // all
		public const uint FILE_WRITE_ATTRIBUTES	/* 00000100 */  = 0x00000100; // all

        //
        // Standard Access Rights
        //

        public const uint STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        public const uint READ_CONTROL = 0x00020000;
        public const uint SYNCHRONIZE = 0x00100000;
        /// <summary>
        /// Read, write and execute standard rights all reduce to READ_CONTROL, so each generic mask
        /// below carries bit 0x00020000.
        /// </summary>
        public const uint STANDARD_RIGHTS_READ = READ_CONTROL;
        public const uint STANDARD_RIGHTS_WRITE = READ_CONTROL;
        public const uint STANDARD_RIGHTS_EXECUTE = READ_CONTROL;
        /// <summary>
        /// Equals STANDARD_RIGHTS_REQUIRED plus SYNCHRONIZE: 0x000F0000 | 0x00100000 = 0x001F0000.
        /// </summary>
        public const uint STANDARD_RIGHTS_ALL = 0x001F0000;

        /// <summary>
        /// Covers the low 16 bits that hold object-specific rights such as the FILE_ constants
        /// above.
        /// </summary>
        public const uint SPECIFIC_RIGHTS_ALL = 0x0000FFFF;

        /// <summary>
        /// 0x1FF sets every specific file right above, 0x1 through 0x100, so the result is
        /// 0x000F0000 | 0x00100000 | 0x1FF = 0x001F01FF.
        /// </summary>
        public const uint FILE_ALL_ACCESS =
		(STANDARD_RIGHTS_REQUIRED |
		SYNCHRONIZE |
		0x1FF);


        /// <summary>
        /// Works out to 0x00020000 | 0x1 | 0x80 | 0x8 | 0x00100000 = 0x00120089.
        /// </summary>
        public const uint FILE_GENERIC_READ =
                (STANDARD_RIGHTS_READ |
                FILE_READ_DATA |
                 FILE_READ_ATTRIBUTES |
                FILE_READ_EA |
                SYNCHRONIZE);

        /// <summary>
        /// Works out to 0x00120116; it includes FILE_APPEND_DATA, so it also grants the directory
        /// and pipe aliases of bit 0x4.
        /// </summary>
        public const uint FILE_GENERIC_WRITE =
                (STANDARD_RIGHTS_WRITE |
                FILE_WRITE_DATA |
                 FILE_WRITE_ATTRIBUTES |
                FILE_WRITE_EA |
                FILE_APPEND_DATA |
                SYNCHRONIZE);


        /// <summary>
        /// Works out to 0x001200A0; FILE_EXECUTE shares its bit with FILE_TRAVERSE.
        /// </summary>
        public const uint FILE_GENERIC_EXECUTE =
                (STANDARD_RIGHTS_EXECUTE |
                FILE_READ_ATTRIBUTES |
                FILE_EXECUTE |
                SYNCHRONIZE);


        /// <summary>
        /// Members overlap rather than being distinct bits: all three generic masks share
        /// READ_CONTROL and SYNCHRONIZE and are subsets of FILE_ACCESS_ALL_ACCESS, so HasFlag on an
        /// all-access value returns true for each of them.
        /// </summary>
        [Flags]
        public enum FILE_ACCESS : uint
        {
            FILE_ACCESS_GENERIC_READ = FILE_GENERIC_READ,
            FILE_ACCESS_GENERIC_WRITE = FILE_GENERIC_WRITE,
            FILE_ACCESS_GENERIC_EXECUTE = FILE_GENERIC_EXECUTE,
            FILE_ACCESS_ALL_ACCESS = FILE_ALL_ACCESS,
        }


        /// <summary>
        /// Each member is a single bit, so attributes combine with | and are tested one at a time
        /// with HasFlag.
        /// </summary>
        [Flags]
        public enum FILE_ATTRIBUTES : uint
        {
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
            FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_DEVICE = 0x00000040,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
            FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
            FILE_ATTRIBUTE_OFFLINE = 0x00001000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x00004000,
            FILE_ATTRIBUTE_VIRTUAL = 0x00010000,
        }

        [Flags]
        public enum FILE_SHARE : uint
        {
            /// <summary>
            /// Zero under [Flags] makes HasFlag(FILE_SHARE_NONE) true for any value; test for no
            /// sharing with equality instead.
            /// </summary>
            FILE_SHARE_NONE = 0x00000000,
            FILE_SHARE_READ = 0x00000001,
            FILE_SHARE_WRITE = 0x00000002,
            FILE_SHARE_DELETE = 0x00000004,
        }
    }
}
