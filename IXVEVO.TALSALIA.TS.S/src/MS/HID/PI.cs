/*
 * Mirrors the structures, status codes and entry points of the Windows HID parsing library
 * (hid.dll) so managed code can interpret and build device reports. A caller first passes
 * preparsed data for an open device to HidP_GetCaps. The counts and byte lengths in the returned
 * HIDP_CAPS then size the arrays given to the capability queries and the report buffers given to
 * the get and set calls. Those buffers are passed as a ref to their first byte plus an explicit
 * length, and each int result is meant to be compared with the HIDP_STATUS values rather than with
 * zero.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.TALSALIA.MS.HID
{
    /// <summary>
    /// Part interface
    /// </summary>
    public static class PI
    {
        #region Structures used for PI
        /// <summary>
        /// Layout of one node in the device's collection tree; Parent, NextSibling and FirstChild
        /// are positions within the same node array, so a tree is walked by index into that array
        /// rather than by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_LINK_COLLECTION_NODE
        {
            public ushort LinkUsage;
            public ushort LinkUsagePage;
            public ushort Parent; //index
            public ushort NumberOfChildren; //number of child nodes in the LinkCollectionNodes array
            public ushort NextSibling; //index
            public ushort FirstChild; //index
            public uint BitField; //CollectionType : 8, IsAlias : 1, Reserved : 23
            public IntPtr UserContext;

            public void InitializeStructure()
            {
                BitField = 0x08 | (0x01 << 8) | (0x17 << 9);
            }
        }

        /// <summary>
        /// Packed keyboard modifier and lock state passed by reference to
        /// HidP_TranslateUsagesToI8042ScanCodes; the single private field holds every flag bit, so
        /// from managed code its value changes only through that call or InitializeStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_KEYBOARD_MODIFIER_STATE
        {
            // one bit each, from bit 0: LeftControl, LeftShift, LeftAlt, LeftGUI, RightControl,
            // RightShift, RightAlt, RigthGUI, CapsLock, ScollLock, NumLock; then Reserved : 21
            private uint ul;

            public void InitializeStructure()
            {
                ul = 0x7FF | (0x15 << 11);
            }
        }

        /// <summary>
        /// Describes one button control, or a contiguous range of buttons, within a report. The
        /// four _or_ pairs at the end overlay the native union, so which member of each pair is
        /// meaningful depends on IsRange, IsStringRange and IsDesignatorRange. With Pack = 4 the
        /// fields add up to 72 bytes: 12 bytes of header, four one-byte flags, 40 reserved bytes
        /// and 16 bytes of usage, string, designator and data index words.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_BUTTON_CAPS
        {
            public ushort UsagePage;
            /// <summary>
            /// Report ID byte that prefixes reports containing this control; zero when the device
            /// uses no report IDs.
            /// </summary>
            public byte ReportID;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsAlias;

            public ushort BitField;
            public ushort LinkCollection; //link representing the report's collection
            public ushort LinkUsage; //set for the button
            public ushort LinkUsagePage; //set for the button

            [MarshalAs(UnmanagedType.I1)]
            public bool IsRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsStringRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsDesignatorRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsAbsolute; //scrolling,...

            /// <summary>
            /// ByValArray makes the marshaller copy exactly ten inline uints, which keeps the
            /// fields after it at their native offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public uint[] Reserved;

            /// <summary>
            /// When IsRange is false this is the single usage; when true it and the next field
            /// bound an inclusive usage range, for example 1 to 8 for eight buttons.
            /// </summary>
            public ushort UsageMin_or_Usage;//either the usage or the usage minimum
            public ushort UsageMax_or_Reserved1;//normally only on range is used
            public ushort StringMin_or_StringIndex;
            public ushort StringMax_or_Reserved2;

            public ushort DesignatorMin_or_DesignatorIndex;
            public ushort DesignatorMax_or_Reserved3;

            /// <summary>
            /// Index value returned in the report
            /// </summary>
            public ushort DataIndexMin_or_DataIndex;
            /// <summary>
            /// With a range, data indices run parallel to usages, so usage UsageMin + k maps to
            /// data index DataIndexMin + k; these are the indices HidP_GetData reports in
            /// HIDP_DATA.DataIndex.
            /// </summary>
            public ushort DataIndexMax_or_Reserved4;
        }

        /// <summary>
        /// Top-level summary returned by HidP_GetCaps; its counts are the capacities to allocate
        /// before calling the other capability queries, and its 32 ushorts take 64 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_CAPS
        {
            public ushort Usage; //defines the kind of control, i.e. what the device is: mouse, keyboard, ... the usage identifier of the top level collection for the device's report
            public ushort UsagePage; //defines the category of the device: Specifie Example: HID implementer, GenericDesktop
            /// <summary>
            /// Each report byte length includes the leading report ID byte, so a buffer of exactly
            /// this size is what the report get and set calls expect as ReportLength; a length of
            /// zero means the device has no report of that type.
            /// </summary>
            public ushort InputReportByteLength;
            public ushort OutputReportByteLength;
            public ushort FeatureReportByteLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public ushort[] Reserved;

            /// <summary>
            /// Number of HIDP_LINK_COLLECTION_NODE entries to allocate for
            /// HidP_GetLinkCollectionNodes.
            /// </summary>
            public ushort NumberLinkCollectionNodes;

            /// <summary>
            /// Element counts for the HIDP_BUTTON_CAPS and HIDP_VALUE_CAPS arrays of input reports;
            /// the output and feature groups below play the same role for their report types.
            /// </summary>
            public ushort NumberInputButtonCaps;
            public ushort NumberInputValueCaps;
            /// <summary>
            /// Count of data indices for input reports; HIDP_DATA entries for this report type
            /// carry DataIndex values below it.
            /// </summary>
            public ushort NumberInputDataIndices;

            public ushort NumberOutputButtonCaps;
            public ushort NumberOutputValueCaps;
            public ushort NumberOutputDataIndices;

            public ushort NumberFeatureButtonCaps;
            public ushort NumberFeatureValueCaps;
            public ushort NumberFeatureDataIndices;
        }

        /// <summary>
        /// One entry of the list exchanged with HidP_GetData and HidP_SetData; explicit offsets
        /// overlay RawValue and On at byte 4, the layout of the native union, so an entry is eight
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct HIDP_DATA
        {
            [FieldOffset(0)]
            public ushort DataIndex; //associated with the usage value
            [FieldOffset(2)]
            public ushort Reserved;

            /// <summary>
            /// Holds a value control's unscaled number; for a button entry the same bytes are read
            /// through On.
            /// </summary>
            [FieldOffset(4)]
            public uint RawValue;
            /// <summary>
            /// Marshals only the byte at offset 4, which on a little-endian machine is the low byte
            /// of RawValue, and any non-zero byte reads as true.
            /// </summary>
            [FieldOffset(4)]
            [MarshalAs(UnmanagedType.I1)]
            public bool On;
        }

        /// <summary>
        /// Result of HidP_GetExtendedAttributes for one data index; GlobalUnknowns points at
        /// NumGlobalUnknowns HIDP_UNKNOWN_TOKEN entries in unmanaged memory, so they have to be
        /// read through Marshal rather than as a managed array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_EXTENDED_ATTRIBUTES
        {
            public byte NumGlobalUnknowns;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved;
            public IntPtr GlobalUnknowns;
            public IntPtr Data;
        }

        /// <summary>
        /// One report descriptor item the parser did not otherwise interpret; Token identifies the
        /// item and BitField carries its data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_UNKNOWN_TOKEN
        {
            public byte Token;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved;
            public uint BitField;
        }

        /// <summary>
        /// Describes one value control or range of them; the header and the trailing _or_ union
        /// match HIDP_BUTTON_CAPS, and the fields between add sizing, unit and limit data, for a
        /// total of 72 bytes under Pack = 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct HIDP_VALUE_CAPS
        {
            public ushort UsagePage;
            public byte ReportID;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsAlias;

            public ushort BitField;
            public ushort LinkCollection; //link representing the report's collection
            public ushort LinkUsage; //set for the button
            public ushort LinkUsagePage; //set for the button

            [MarshalAs(UnmanagedType.I1)]
            public bool IsRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsStringRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsDesignatorRange;//use the Range structure when set
            [MarshalAs(UnmanagedType.I1)]
            public bool IsAbsolute; //scrolling,...

            /// <summary>
            /// Set when the control can report a value outside its logical range to mean that no
            /// data is present.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool HasNull;
            public byte Reserved;
            /// <summary>
            /// BitSize is the width of one value in the report and ReportCount how many such values
            /// the control has; a ReportCount above one marks a value array, read with
            /// HidP_GetUsageValueArray instead of HidP_GetUsageValue.
            /// </summary>
            public ushort BitSize;
            public ushort ReportCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public ushort[] Reserved2;

            /// <summary>
            /// Unit exponent and unit codes from the report descriptor, copied as plain integers.
            /// </summary>
            public uint UnitsExp;
            public uint Units;
            /// <summary>
            /// Logical limits bound the raw numbers in the report and physical limits the scaled
            /// values; the scaled calls map one range onto the other linearly, so with logical
            /// 0..255 and physical -100..100 a raw 0 reads as -100 and a raw 255 as 100.
            /// </summary>
            public int LogicalMin, LogicalMax;
            public int PhysicalMin, PhysicalMax;

            public ushort UsageMin_or_Usage;//either the usage or the usage minimum
            public ushort UsageMax_or_Reserved1;//normally only on range is used
            public ushort StringMin_or_StringIndex;
            public ushort StringMax_or_Reserved2;

            public ushort DesignatorMin_or_DesignatorIndex;
            public ushort DesignatorMax_or_Reserved3;

            /// <summary>
            /// Index value returned in the report
            /// </summary>
            public ushort DataIndexMin_or_DataIndex;
            public ushort DataIndexMax_or_Reserved4;
        }

        /// <summary>
        /// Pairs a usage with its page in the list written by HidP_GetUsagesEx; four bytes,
        /// matching the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct USAGE_AND_PAGE
        {
            public ushort Usage;
            public ushort UsagePage;
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Status of HID calls transalting to HIDP_STATUS_XXX
        /// </summary>
        public enum  HIDP_STATUS : int
        {
            /// <summary>
            /// Success is 0x00110000, not zero, so an int result must be compared with
            /// HIDP_STATUS_SUCCESS.
            /// </summary>
            HIDP_STATUS_SUCCESS                 = 0x00110000,
            /// <summary>
            /// HIDP_STATUS_NULL carries 0x8 in the top nibble while the errors below carry 0xC; as
            /// ints both are negative, so testing the sign alone does not tell a null result from
            /// an error.
            /// </summary>
            HIDP_STATUS_NULL                    = unchecked((int)0x80110001),
            HIDP_STATUS_INVALID_PREPARSED_DATA  = unchecked((int)0xC0110001),
            HIDP_STATUS_INVALID_REPORT_TYPE     = unchecked((int)0xC0110002),
            HIDP_STATUS_INVALID_REPORT_LENGTH   = unchecked((int)0xC0110003),

            HIDP_STATUS_USAGE_NOT_FOUND         = unchecked((int)0xC0110004),
            HIDP_STATUS_VALUE_OUT_OF_RANGE      = unchecked((int)0xC0110005),
            HIDP_STATUS_BAD_LOG_PHY_VALUES      = unchecked((int)0xC0110006),
            HIDP_STATUS_BUFFER_TOO_SMALL        = unchecked((int)0xC0110007),
            HIDP_STATUS_INTERNAL_ERROR          = unchecked((int)0xC0110008),
            HIDP_STATUS_I8042_TRANS_UNKNOWN     = unchecked((int)0xC0110009),
            HIDP_STATUS_INCOMPATIBLE_REPORT_ID  = unchecked((int)0xC011000A),
            HIDP_STATUS_NOT_VALUE_ARRAY         = unchecked((int)0xC011000B),
            HIDP_STATUS_IS_VALUE_ARRAY          = unchecked((int)0xC011000C),
            HIDP_STATUS_DATA_INDEX_NOT_FOUND    = unchecked((int)0xC011000D),
            HIDP_STATUS_DATA_INDEX_OUT_OF_RANGE = unchecked((int)0xC011000E),
            HIDP_STATUS_BUTTON_NOT_PRESSED      = unchecked((int)0xC011000F),
            HIDP_STATUS_REPORT_DOES_NOT_EXIST   = unchecked((int)0xC0110010),
            HIDP_STATUS_NOT_IMPLEMENTED         = unchecked((int)0xC0110020),

            /// <summary>
            /// Shares 0xC0110009 with HIDP_STATUS_I8042_TRANS_UNKNOWN, so that status equals both
            /// members and Enum.ToString may return either name.
            /// </summary>
            HIDP_STATUS_I8242_TRANS_UNKNOWN     = unchecked((int)0xC0110009)
        }

        /// <summary>
        /// Backed by ushort so a member converts directly to the LinkCollection parameters; 0 lets
        /// a call match the usage in any collection, while 0xFFFF names the root collection.
        /// </summary>
        public enum LINK:ushort
        {
            HIDP_LINK_COLLECTION_UNSPECIFIED    = 0x0000,
            HIDP_LINK_COLLECTION_ROOT           = 0xFFFF
        }

        /// <summary>
        /// Break is a key release and Make a key press, passed as KeyAction when translating usages
        /// to scan codes.
        /// </summary>
        public enum KEYBOARD_DIRECTION
        {
            HidP_Keyboard_Break = 0x0,
            HidP_Keyboard_Make = 0x1
        }

        /// <summary>
        /// Int-sized enum, so each ReportType argument marshals as a 4-byte value matching the
        /// native report type.
        /// </summary>
        public enum REPORT_TYPE
        {
            HidP_Input = 0x00,
            HidP_Output = 0x01,
            HidP_Feature = 0x02
        }
        #endregion

        /// <summary>
        /// Provides a capability structure for a given type
        /// </summary>
        /// <param name="ReportType">The type of report</param>
        /// <param name="ButtonCaps">The Button Capabillity structure</param>
        /// <param name="ButtonCapsLength">The capability length</param>
        /// <param name="PreparsedData">The parsed data</param>
        /// <returns>HIP Status</returns>
        [DllImport("hid.dll")]
        public static extern int HidP_GetButtonCaps(REPORT_TYPE ReportType,
                                        [Out] HIDP_BUTTON_CAPS[] ButtonCaps,
                                        ref ushort ButtonCapsLength,
                                        IntPtr PreparsedData);

        /// <summary>
        /// Provides access to the Capabilities structure
        /// </summary>
        /// <param name="PreparsedData">Parsed data from the device</param>
        /// <param name="Capabilities">The capabilities structure relating to the devie</param>
        /// <returns>Return status of the operation</returns>
        [DllImport("hid.dll")]
        public static extern int HidP_GetCaps(SDI.SafePreparsedDataHandle PreparsedData,
                                            out HIDP_CAPS Capabilities);

        /// <summary>
        /// Reads every active button and value of one report into DataList. DataLength goes in as
        /// the array's capacity, sized from HidP_MaxDataListLength, and comes back as the number of
        /// entries filled. Report is passed as a ref to the first byte of the report array so the
        /// native code sees the whole buffer, and ReportLength must not exceed that array.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetData(REPORT_TYPE ReportType,
                                            [Out] HIDP_DATA[] DataList,
                                            ref uint DataLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Fills Attributes for the control at DataIndex; LengthAttributes gives the space provided
        /// in bytes and returns the size used.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetExtendedAttributes(REPORT_TYPE ReportType,
                                                            ushort DataIndex, 
                                                            IntPtr PreparsedData,
                                                            out HIDP_EXTENDED_ATTRIBUTES Attributes,
                                                            ref uint LengthAttributes);

        /// <summary>
        /// Provides details of the HID device link collection
        /// </summary>
        /// <param name="LinkCollectionNodes">Details for the HID device</param>
        /// <param name="LinkCollectionNodesLength">The length of the structure</param>
        /// <param name="PreparsedData">The parsed data</param>
        /// <returns>The HIP status</returns>
        [DllImport("hid.dll")]
        public static extern int HidP_GetLinkCollectionNodes(out HIDP_LINK_COLLECTION_NODE LinkCollectionNodes,
                                                            ref uint LinkCollectionNodesLength,
                                                            IntPtr PreparsedData);

        /// <summary>
        /// Returns the value of one usage converted from its logical range to its physical range,
        /// so it depends on valid LogicalMin/Max and PhysicalMin/Max in the matching
        /// HIDP_VALUE_CAPS; the unconverted number comes from HidP_GetUsageValue.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetScaledUsageValue(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            out int UsageValue,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Like HidP_GetButtonCaps but keeps only entries matching the given page, collection and
        /// usage, where zero in any of the three matches all; ButtonCapsLength enters as the array
        /// capacity and returns the number of entries written.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetSpecificButtonCaps(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            [Out] HIDP_BUTTON_CAPS[] ButtonCaps,
                                            ref ushort ButtonCapsLength,
                                            IntPtr PreparsedData);

        /// <summary>
        /// Value-control counterpart of HidP_GetSpecificButtonCaps, with the same matching and
        /// in-out length rules.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetSpecificValueCaps(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            [Out] HIDP_VALUE_CAPS[] ValueCaps,
                                            ref ushort ValueCapsLength,
                                            IntPtr PreparsedData);

        /// <summary>
        /// Reads the raw, unscaled number of a single value usage into UsageValue; a control whose
        /// ReportCount exceeds one makes it fail with HIDP_STATUS_IS_VALUE_ARRAY.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetUsageValue(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            out uint UsageValue,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);
        /// <summary>
        /// Copies all values of a value array into the byte buffer starting at UsageValue;
        /// UsageValueByteLength must cover BitSize * ReportCount bits, so 4 values of 12 bits need
        /// 48 bits, or 6 bytes.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetUsageValueArray(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            out byte UsageValue,
                                            ushort UsageValueByteLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Lists the usages on the given page whose buttons are on in the report, writing them from
        /// UsageList onward; UsageLength enters as the buffer's element capacity, which
        /// HidP_MaxUsageListLength supplies, and returns the count written.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetUsages(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            out ushort UsageList,
                                            ref uint UsageLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Provides access to the HID devices's list of usage
        /// </summary>
        /// <param name="ReportType">The report for which usage values are required</param>
        /// <returns>The status of the HID devices request</returns>
        [DllImport("hid.dll")]
        public static extern int HidP_GetUsagesEx(REPORT_TYPE ReportType,
                                             ushort LinkCollection,
                                             out USAGE_AND_PAGE ButtonList,
                                             ref uint UsageLength,
                                             IntPtr PreparsedData,
                                             ref byte Report,
                                             uint ReportLength);

        /// <summary>
        /// Fills ValueCaps with up to ValueCapsLength entries, the capacity taken from the matching
        /// HIDP_CAPS count, and sets ValueCapsLength to the number written.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetValueCaps(REPORT_TYPE ReportType,
                                            [Out] HIDP_VALUE_CAPS[] ValueCaps,
                                            ref ushort ValueCapsLength,
                                            IntPtr PreparsedData);

        /// <summary>
        /// Prepares an empty report of ReportLength bytes for ReportID, writing the ID into the
        /// first byte and putting the controls into their null or zero state, so later set calls
        /// start from a known buffer.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_InitializeReportForID(REPORT_TYPE ReportType,
                                                            byte ReportID,
                                                            IntPtr PreparsedData,
                                                            ref byte Report,
                                                            uint ReportLength);

        /// <summary>
        /// Returns how many HIDP_DATA entries a report of this type can produce, the capacity to
        /// allocate for HidP_GetData and HidP_SetData; the result is a count, not a status.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern uint HidP_MaxDataListLength(REPORT_TYPE ReportType,
                                            IntPtr PreparsedData);

        /// <summary>
        /// Returns the largest number of usages a report of this type can carry for UsagePage,
        /// where zero means every page; this sizes the lists for HidP_GetUsages and the other
        /// usage-list calls.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern uint HidP_MaxUsageListLength(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            IntPtr PreparsedData);

        /// <summary>
        /// Writes each DataList entry into the report; DataLength enters as the number of entries
        /// to apply, and the report buffer follows the same first-byte and length rules as
        /// HidP_GetData.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_SetData(REPORT_TYPE ReportType,
                                            [In] HIDP_DATA[] DataList,
                                            ref uint DataLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Converts a physical value back into the logical range and writes it into the report, the
        /// inverse of HidP_GetScaledUsageValue; with logical 0..255 and physical -100..100, a value
        /// of 100 is stored as 255.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_SetScaledUsageValue(REPORT_TYPE ReportType,
                                           ushort UsagePage,
                                           ushort LinkCollection,
                                           ushort Usage,
                                           int UsageValue,
                                           IntPtr PreparsedData,
                                           ref byte Report,
                                           uint ReportLength);

        /// <summary>
        /// Writes the raw number into the report without any range conversion.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_SetUsageValue(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            uint UsageValue,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Packs a whole value array from the byte buffer at UsageValue into the report, with the
        /// same size rule as HidP_GetUsageValueArray.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_SetUsageValueArray(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ushort Usage,
                                            ref byte UsageValue,
                                            ushort UsageValueByteLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);
        /// <summary>
        /// Turns on the buttons named in the list from UsageList onward; UsageLength enters as the
        /// number of usages to apply.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_SetUsages(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ref ushort UsageList,
                                            ref uint UsageLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

		// This function translates the usages into a string of scan codes that would have had 
		// the same effect when the keyboard is in translated mode. 
        //ModifierState = HIDP_KEYBOARD_MODIFIER_STATE, InsertCodesProcedure = I8042_INSERT_SCAN_CODES, MappedKey = TranslatedList (ScanCode+1), InsertCodesContext = MappedKey, KeyAction = HidP_Keyboard_Make, ChangedUsageList = UsageList
        [DllImport("hid.dll")]
        public static extern int HidP_TranslateUsagesToI8042ScanCodes(
                                            ref ushort ChangedUsageList,  
                                            uint UsageListLength, 
                                            KEYBOARD_DIRECTION KeyAction,  
                                            ref HIDP_KEYBOARD_MODIFIER_STATE ModifierState, 
                                            IntPtr InsertCodesProcedure, 
                                            IntPtr InsertCodesContext);
        /// <summary>
        /// Reverse of HidP_SetUsages, turning off each listed usage with the same list and length
        /// conventions.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_UnsetUsages(REPORT_TYPE ReportType,
                                            ushort UsagePage,
                                            ushort LinkCollection,
                                            ref ushort UsageList,
                                            ref uint UsageLength,
                                            IntPtr PreparsedData,
                                            ref byte Report,
                                            uint ReportLength);

        /// <summary>
        /// Compares two usage lists: usages only in the previous list go to BreakUsageList
        /// (released) and usages only in the current list go to MakeUsageList (pressed), so
        /// previous {4, 5} and current {5, 6} give break {4} and make {6}. All four buffers are
        /// passed through their first element and must hold UsageListLength entries, and a zero
        /// entry ends a list early.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_UsageListDifference(ref ushort PreviousUsageList,
                                            ref ushort CurrentUsageList,
                                            out ushort BreakUsageList,
                                            out ushort MakeUsageList,
                                            uint UsageListLength);
    }
}
