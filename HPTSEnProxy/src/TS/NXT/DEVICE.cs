/*
 * Defines the device's USB and HID identifiers and the 65-byte report layout, plus a DEVICE_PACKET
 * struct that builds outgoing reports and decodes incoming ones in one shared buffer. Command and
 * Reset zero the buffer and write the report ID, signal and length into bytes 0 to 2, and the data
 * setters then add payload from byte 4. Readers check those header bytes first and otherwise
 * return zero, NONE or UNKNOWN. The report ID comes from the device ID, so DeviceId must be set
 * before a packet is built or inspected.
 */
namespace IXVEVO.TALSALIA.TS.NXT
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Contains device specific constants, enumerations, and structures.
    /// </summary>
    public static class DEVICE
    {
        // Device Identification

        public const ushort DEVICE_VID              = 0x1926;
        public const ushort DEVICE_PID              = 0x0001;
        public const byte   DEVICE_MI               = 0x01;
        public const ushort DEVICE_REV              = 0x0100;

        // Device HID Identification

        public const ushort DEVICE_USAGE            = 0x0001;
        /// <summary>
        /// 0xFFA0 lies in the HID vendor-defined usage page range 0xFF00 to 0xFFFF.
        /// </summary>
        public const ushort DEVICE_PAGE             = 0xFFA0;
        /// <summary>
        /// Input and output report lengths both equal DEVICE_PACKET_SIZE, so one packet buffer is
        /// exactly one report.
        /// </summary>
        public const ushort DEVICE_INPUT            = 0x0041;
        public const ushort DEVICE_OUTPUT           = 0x0041;

        /// <summary>
        /// Every DEVICE_PACKET buffer has this length: byte 0 is the report ID, byte 1 the signal,
        /// byte 2 a length counted from index 3, and the payload follows.
        /// </summary>
        public const int    DEVICE_PACKET_SIZE      = 0x0041;

        // Device LButton Support

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LBACK_DATA
        {
            /// <summary>
            /// Sequential layout with Pack = 1 keeps these five bytes in declared order with no
            /// padding: property, X low, X high, Y low, Y high.
            /// </summary>
            private Byte _lbProp;
            private Byte _lowX;
            private Byte _hiX;
            private Byte _lowY;
            private Byte _hiY;
        
            private byte LoByte(int word) { return (byte)(word); }
            /// <summary>
            /// Keeps bits 8 to 15 only, so with LoByte a coordinate is split into two bytes and
            /// anything above 0xFFFF is dropped; X = 0x1234 gives low 0x34 and high 0x12, and -1
            /// gives 0xFF twice.
            /// </summary>
            private byte HiByte(int word) { return (byte)((word & 0xFF00) >> 8); }

            /// <summary>
            /// A default instance holds only zero bytes, so call this before assigning the struct
            /// to DataLBack.
            /// </summary>
            public void Initialize(byte lbProp, Point pos)
            {
                _lbProp = lbProp;
                _lowX = LoByte(pos.X);
                _lowY = LoByte(pos.Y);
                _hiX = HiByte(pos.X);
                _hiY = HiByte(pos.Y);
            }

            public byte LBProp { get { return _lbProp; } }
            public byte LowX { get { return _lowX; } }
            public byte HiX { get { return _hiX; } }
            public byte LowY { get { return _lowY; } }
            public byte HiY { get { return _hiY; } }
        }

        private static class MOUSE_DIGITIZER_LBACK
        {
            public enum LBACK_DATA_RANGE : ushort
            {
                HID_MIN_POS = 0x0001,
                HID_MAX_POS = 0x7FFF,
            }

            public enum LBACK_DIGITIZER : byte
            {
                HID_IN_RANGE = 0x01,
                HID_TIP_SWITCH = 0x02,
            }

            public enum LBACK_MOUSE : byte
            {
                HID_BUTTON_NONE = 0x00,
                HID_BUTTON_LEFT = 0x01,
                HID_BUTTON_RIGHT = 0x02,
            }
        }

        // Device Packet Signals and Reports

        private static class INTERNAL
        {
            /// <summary>
            /// Written to and compared against byte 0 of every packet; GetReportId picks one of
            /// these from the device ID.
            /// </summary>
            public enum PACKET_REPORT_ID : byte
            {
                PACKET_JAN_REPORT_ID = 0x00,
                PACKET_TRUERANGE_REPORT_ID = 0x06,
            }

            /// <summary>
            /// Byte 1 of every packet, which tells command, status, loopback, reset and multi-touch
            /// packets apart.
            /// </summary>
            public enum PACKET_SIGNAL : byte
            {
                PACKET_SIGNAL_NONE                          = 0x00,
                PACKET_SIGNAL_COMMAND                       = 0x43,
                PACKET_SIGNAL_STATUS                        = 0x45,
                PACKET_SIGNAL_LBACK                         = 0x4C,
                PACKET_SIGNAL_RESET                         = 0x54,
                PACKET_SIGNAL_MTOUCH                        = 0x58,
            }

            /// <summary>
            /// A one-touch length of 13 counts indices 3 to 15: the status byte, a 4-byte X, a
            /// 4-byte Y, a 2-byte width and a 2-byte height. The two-touch length of 26 is two such
            /// blocks, ending at index 28.
            /// </summary>
            public const byte PACKET_TOUCH_LENGTH           = 0x0D;
            public const byte PACKET_2TOUCH_LENGTH          = 0x1A;

            /// <summary>
            /// 0x400 times 0x0A equals PACKET_WIDTH_FACTOR, 0x2800 (10240).
            /// </summary>
            public const float PACKET_WIDTH_PIXEL_NUMBER    = 0x400;
            public const float PACKET_WIDTH_PIXEL_FACTOR    = 0x0A;

            public const float PACKET_WIDTH_FACTOR          = 0x2800;
            /// <summary>
            /// ScaledFloat multiplies by SCREEN_FACTOR and divides by POSITION_FACTOR, so positions
            /// roughly double; ScaledUshort divides by WIDTH_FACTOR instead.
            /// </summary>
            public const float PACKET_POSITION_FACTOR       = 0x7FFF;
            public const float PACKET_SCREEN_FACTOR         = 0xFFFF;
        }

        // Device Packets

        public enum PACKET_COMMAND : byte
        {
            PACKET_COMMAND_NONE                             = 0x00,
            PACKET_COMMAND_MODEL                            = 0x10,
            PACKET_COMMAND_FIRMWARE                         = 0x11,
            PACKET_COMMAND_SERIAL                           = 0x12,
            PACKET_COMMAND_HARDWARE                         = 0x20,
            PACKET_COMMAND_CALIB                            = 0x21,
            PACKET_COMMAND_RTCLK                            = 0x30,
            PACKET_COMMAND_DBLCLK                           = 0x31,
            PACKET_COMMAND_MODE                             = 0x32,
            PACKET_COMMAND_DRAG                             = 0x33,
            PACKET_COMMAND_TIME                             = 0x34,
            PACKET_COMMAND_TONE                             = 0x35,
            PACKET_COMMAND_KEY                              = 0x40,
            PACKET_COMMAND_STROKE                           = 0x41,
            PACKET_COMMAND_FACTORY                          = 0x4C,
            PACKET_COMMAND_HARD                             = 0x52,
            /// <summary>
            /// The Command setter routes these two values to the LBACK signal with length 7 rather
            /// than to the plain command header.
            /// </summary>
            PACKET_COMMAND_MOUSE_LBACK                      = 0x01,
            PACKET_COMMAND_DIGITIZER_LBACK                  = 0x02,
        }

        /// <summary>
        /// Read from byte 3 for the first touch and from byte 16 for the second.
        /// </summary>
        public enum PACKET_TOUCH_STATUS : byte
        {
            PACKET_TOUCH_STATUS_UNKNOWN                     = 0x00,
            PACKET_TOUCH_STATUS_DOWN                        = 0x01,
            PACKET_TOUCH_STATUS_TOUCHING                    = 0x02,
            PACKET_TOUCH_STATUS_UP                          = 0x03,
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_PACKET
        {
            /// <summary>
            /// Marshals as 65 inline bytes so the struct maps onto a raw report; deviceID follows
            /// the array and is read only by GetReportId.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DEVICE_PACKET_SIZE)]
            private byte[] _buffer;

            private ushort deviceID;
            /// <summary>
            /// Set this before Command, Reset or any Is check. Byte 0 is both written and compared
            /// using the ID derived from this value, so changing it later can make a built or
            /// received packet stop matching.
            /// </summary>
            public ushort DeviceId { set { deviceID = value; } }

            /// <summary>
            /// Allocates the buffer on first use and otherwise zeroes it in place, so no header or
            /// payload from the previous packet carries over.
            /// </summary>
            private void InitializeStructure()
            {
                if (_buffer == null)
                    _buffer = new byte[DEVICE_PACKET_SIZE];
                else
                {
                    for (int i = 0; i < _buffer.Length; i++)
                        _buffer[i] = 0;
                }
            }

            internal void Clear() { InitializeStructure(); }

            /// <summary>
            /// Returns the live array itself, so reading a report into it or sending it works
            /// directly on this packet; a default struct gets a zeroed buffer here.
            /// </summary>
            public byte[] GetBuffer()
            {
                if (_buffer == null)
                    InitializeStructure();

                return _buffer;
            }

            /// <summary>
            /// Meaningful only once a command header is present. Command yields NONE for empty,
            /// status or touch packets, so every CanHave check is false and the data setters write
            /// nothing.
            /// </summary>
            public bool CanHaveDataByte()
            {
                if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_CALIB)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_RTCLK)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DBLCLK)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_MODE)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_TIME)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_TONE)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_KEY)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_STROKE)))
                    return true;

                return false;
            }

            /// <summary>
            /// DRAG is the only command that carries a two-byte value.
            /// </summary>
            public bool CanHaveDataUshort()
            {
                if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DRAG))
                    return true;

                return false;
            }

            public bool CanHaveDataLBack()
            {
                if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK)) ||
                    (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_MOUSE_LBACK)))
                    return true;

                return false;
            }

            /// <summary>
            /// The getter reads byte 3 only when IsCommand holds. The setter always clears the
            /// buffer first, so payload must be assigned after the command; NONE leaves an all-zero
            /// buffer.
            /// </summary>
            public PACKET_COMMAND Command
            {
                get
                {
                    if (IsCommand) return (PACKET_COMMAND)_buffer[3];

                    return PACKET_COMMAND.PACKET_COMMAND_NONE;
                }
                set
                {
                    InitializeStructure();
                    if (!value.Equals(PACKET_COMMAND.PACKET_COMMAND_NONE))
                    {
                        if ((value.Equals(PACKET_COMMAND.PACKET_COMMAND_MOUSE_LBACK)) ||
                            (value.Equals(PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK)))
                            SetLoopBackCommand(value);
                        else
                            SetCommand(value);
                    }
                }
            }

            /// <summary>
            /// Length 7 counts bytes 3 to 9: the command, the five LBACK_DATA bytes and the
            /// trailing zero that DataLBack writes.
            /// </summary>
            private void SetLoopBackCommand(PACKET_COMMAND command)
            {
                if (_buffer != null)
                {
                    _buffer[0] = GetReportId();
                    _buffer[1] = (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_LBACK;
                    _buffer[2] = 0x07;
                    _buffer[3] = (byte)command;
                } 
            }

            /// <summary>
            /// Length 1 covers only the command byte at index 3; DataByte and DataUshort later
            /// raise it to 2 or 3.
            /// </summary>
            private void SetCommand(PACKET_COMMAND command)
            {
                if (_buffer != null)
                {
                    _buffer[0] = GetReportId();
                    _buffer[1] = (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_COMMAND;
                    _buffer[2] = 0x01;
                    _buffer[3] = (byte)command;
                }
            }

            /// <summary>
            /// Device IDs 1 and 3, and any unlisted value including the default 0, give report ID
            /// 0x00; only 6 gives 0x06.
            /// </summary>
            private byte GetReportId()
            {
                switch (deviceID)
                {
                    case 1:
                    case 3:
                        return (byte)INTERNAL.PACKET_REPORT_ID.PACKET_JAN_REPORT_ID;

                    case 6:
                        return (byte)INTERNAL.PACKET_REPORT_ID.PACKET_TRUERANGE_REPORT_ID;
                }
                return (byte)INTERNAL.PACKET_REPORT_ID.PACKET_JAN_REPORT_ID;
            }

            /// <summary>
            /// Reading requires length 2 (the command plus one byte at index 4), so a command sent
            /// without data reads back as 0. Writing sets that length along with the byte.
            /// </summary>
            public byte DataByte
            {
                get
                {
                    if (CanHaveDataByte() && (_buffer[2] == 0x02))
                        return _buffer[4];

                    return 0x00;
                }
                set
                {
                    if (CanHaveDataByte())
                    {
                        _buffer[2] = 0x02;
                        _buffer[4] = value;
                    }
                }
            }

            /// <summary>
            /// Stored big-endian at indices 4 and 5 with length 3. For example, 500 (0x01F4) is
            /// written as 0x01 then 0xF4, and the getter rebuilds 0x01F4. On a little-endian host,
            /// GetBytes puts the low byte first, so element 1 is the high byte.
            /// </summary>
            public ushort DataUshort
            {
                get
                {
                    if (CanHaveDataUshort() && (_buffer[2] == 0x03))
                        return (ushort)((_buffer[4] << 8) | _buffer[5]);

                    return 0x0000;
                }
                set
                {
                    if (CanHaveDataUshort())
                    {
                        _buffer[2] = 0x03;
                        byte[] bUshort = BitConverter.GetBytes(value);
                        _buffer[4] = bUshort[1];
                        _buffer[5] = bUshort[0];
                    }
                }
            }

            /// <summary>
            /// Write-only, and it needs a loopback command set first. That header already declares
            /// length 7, so only payload bytes 4 to 9 are written here.
            /// </summary>
            public LBACK_DATA DataLBack
            {
                set
                {
                    if (CanHaveDataLBack())
                    {
                        _buffer[4] = value.LBProp;
                        _buffer[5] = value.LowX;
                        _buffer[6] = value.HiX;
                        _buffer[7] = value.LowY;
                        _buffer[8] = value.HiY;
                        _buffer[9] = 0x00;
                    }
                }
            }

            /// <summary>
            /// Replies are recognised by their command byte plus the expected length: 3 here and
            /// for firmware (two bytes), 5 for the serial (four bytes), and 2 for hardware (one
            /// byte).
            /// </summary>
            public ushort Model
            {
                get
                {
                    if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_MODEL)) && (_buffer[2] == 0x03))
                        return (ushort)((_buffer[4] << 8) | _buffer[5]);

                    return 0x0000;
                }
            }

            public byte Major
            {
                get
                {
                    if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_FIRMWARE)) && (_buffer[2] == 0x03))
                        return _buffer[4];

                    return 0x00;
                }
            }

            public byte Minor
            {
                get
                {
                    if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_FIRMWARE)) && (_buffer[2] == 0x03))
                        return _buffer[5];

                    return 0x00;
                }
            }

            /// <summary>
            /// Bytes 4 to 7 hold a big-endian value. On little-endian hosts they are reversed into
            /// a temporary array before conversion, so 00 00 01 02 gives 258.
            /// </summary>
            public uint Serial
            {
                get
                {
                    if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_SERIAL)) && (_buffer[2] == 0x05))
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            byte[] lbytes = new byte[4];
                            lbytes[0] = _buffer[7];
                            lbytes[1] = _buffer[6];
                            lbytes[2] = _buffer[5];
                            lbytes[3] = _buffer[4];

                            return BitConverter.ToUInt32(lbytes, 0);
                        }
                        else
                            return BitConverter.ToUInt32(_buffer, 4);
                    }

                    return 0x00000000;
                }
            }

            public byte Hardware
            {
                get
                {
                    if ((Command.Equals(PACKET_COMMAND.PACKET_COMMAND_HARDWARE)) && (_buffer[2] == 0x02))
                        return _buffer[4];

                    return 0x00;
                }
            }

            /// <summary>
            /// Write-only. It clears the buffer and writes a reset header only for FACTORY or HARD;
            /// any other value leaves an all-zero packet.
            /// </summary>
            public PACKET_COMMAND Reset
            {
                set
                {
                    InitializeStructure();
                    if ((value.Equals(PACKET_COMMAND.PACKET_COMMAND_FACTORY)) ||
                        (value.Equals(PACKET_COMMAND.PACKET_COMMAND_HARD)))
                    {
                        if (_buffer != null)
                        {
                            _buffer[0] = GetReportId();
                            _buffer[1] = (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_RESET;
                            _buffer[2] = 0x01;
                            _buffer[3] = (byte)value;
                        }
                    }
                }
            }

            public bool IsReset
            {
                get
                {
                    // Unlike IsStatus, this check does not look at the length byte.
                    if ((_buffer != null) && (_buffer[0] == GetReportId()) && (_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_RESET))                    
                        return true;

                    return false;
                }
            }

            /// <summary>
            /// Both plain and loopback signals count, which lets Command, the CanHave checks and
            /// the data getters read back either kind of command packet.
            /// </summary>
            public bool IsCommand
            {
                get
                {
                    if ((_buffer != null) && (_buffer[0] == GetReportId()))
                    {
                        if ((_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_COMMAND) ||
                            (_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_LBACK))
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Requires length 1, so Status reads exactly the one byte at index 3.
            /// </summary>
            public bool IsStatus
            {
                get
                {
                    if ((_buffer != null) && (_buffer[0] == GetReportId()) &&
                        (_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_STATUS) && (_buffer[2] == 0x01))                    
                        return true;
                    
                    return false;
                }
            }

            public byte Status
            {
                get
                {
                    if (IsStatus) return _buffer[3];

                    return 0;
                }
            }

            /// <summary>
            /// Under the multi-touch signal, only the lengths 13 and 26 are accepted. Any other
            /// length counts as no touch, so every Touch property returns 0 or UNKNOWN.
            /// </summary>
            public bool IsTouch
            {
                get
                {
                    if ((_buffer != null) && (_buffer[0] == GetReportId()) &&
                        (_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_MTOUCH))
                    {
                        if ((_buffer[2] == (byte)INTERNAL.PACKET_TOUCH_LENGTH) || 
                            (_buffer[2] == (byte)INTERNAL.PACKET_2TOUCH_LENGTH))
                            return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// The second touch block occupies indices 16 to 28 and exists only when the length is
            /// 26.
            /// </summary>
            public bool IsTwoTouch
            {
                get
                {
                    if (IsTouch && (_buffer[2] == (byte)INTERNAL.PACKET_2TOUCH_LENGTH))
                        return true;

                    return false;
                }
            }

            public PACKET_TOUCH_STATUS Touch1
            {
                get
                {
                    if (IsTouch) return (PACKET_TOUCH_STATUS)_buffer[3];

                    return PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UNKNOWN;
                }
            }

            /// <summary>
            /// X is a big-endian 32-bit float in bytes 4 to 7. On little-endian hosts the bytes are
            /// reversed before BitConverter reads them, and ScaledFloat then converts the value.
            /// </summary>
            public int Touch1X
            {
                get
                {
                    if (IsTouch)
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            byte[] fbytes = new byte[4];
                            fbytes[0] = _buffer[7];
                            fbytes[1] = _buffer[6];
                            fbytes[2] = _buffer[5];
                            fbytes[3] = _buffer[4];

                            return ScaledFloat(BitConverter.ToSingle(fbytes, 0));
                        }
                        else
                            return ScaledFloat(BitConverter.ToSingle(_buffer, 4));
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Same float layout as X, taken from bytes 8 to 11.
            /// </summary>
            public int Touch1Y
            {
                get
                {
                    if (IsTouch)
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            byte[] fbytes = new byte[4];
                            fbytes[0] = _buffer[11];
                            fbytes[1] = _buffer[10];
                            fbytes[2] = _buffer[9];
                            fbytes[3] = _buffer[8];

                            return ScaledFloat(BitConverter.ToSingle(fbytes, 0));
                        }
                        else
                            return ScaledFloat(BitConverter.ToSingle(_buffer, 8));
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Big-endian ushort in bytes 12 and 13, converted by ScaledUshort; height follows in
            /// bytes 14 and 15.
            /// </summary>
            public ushort Touch1W
            {
                get
                {
                    if (IsTouch)
                        return ScaledUshort((ushort)((_buffer[12] << 8) | _buffer[13]));

                    return 0;
                }
            }

            public ushort Touch1H
            {
                get
                {
                    if (IsTouch)
                        return ScaledUshort((ushort)((_buffer[14] << 8) | _buffer[15]));

                    return 0;
                }
            }

            /// <summary>
            /// The second block mirrors the first, starting 13 bytes later: status at 16, X at 17
            /// to 20, Y at 21 to 24, width at 25 to 26 and height at 27 to 28.
            /// </summary>
            public PACKET_TOUCH_STATUS Touch2
            {
                get
                {
                    if (IsTwoTouch) return (PACKET_TOUCH_STATUS)_buffer[16];

                    return PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UNKNOWN;
                }
            }
            
            public int Touch2X
            {
                get
                {
                    if (IsTwoTouch)
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            byte[] fbytes = new byte[4];
                            fbytes[0] = _buffer[20];
                            fbytes[1] = _buffer[19];
                            fbytes[2] = _buffer[18];
                            fbytes[3] = _buffer[17];

                            return ScaledFloat(BitConverter.ToSingle(fbytes, 0));
                        }
                        else
                            return ScaledFloat(BitConverter.ToSingle(_buffer, 17));
                    }

                    return 0;
                }
            }

            public int Touch2Y
            {
                get
                {
                    if (IsTwoTouch)
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            byte[] fbytes = new byte[4];
                            fbytes[0] = _buffer[24];
                            fbytes[1] = _buffer[23];
                            fbytes[2] = _buffer[22];
                            fbytes[3] = _buffer[21];

                            return ScaledFloat(BitConverter.ToSingle(fbytes, 0));
                        }
                        else
                            return ScaledFloat(BitConverter.ToSingle(_buffer, 21));
                    }

                    return 0;
                }
            }

            public ushort Touch2W
            {
                get
                {
                    if (IsTwoTouch)
                        return ScaledUshort((ushort)((_buffer[25] << 8) | _buffer[26]));

                    return 0;
                }
            }

            public ushort Touch2H
            {
                get
                {
                    if (IsTwoTouch)
                        return ScaledUshort((ushort)((_buffer[27] << 8) | _buffer[28]));

                    return 0;
                }
            }

            /// <summary>
            /// Multiplies by 65535/32767, so 1000.0 gives about 2000.06 and returns 2000. The value
            /// is clamped to the int range before the cast, and the cast drops the fraction toward
            /// zero.
            /// </summary>
            private static int ScaledFloat(float dimension)
            {
                float bScale = ((dimension * INTERNAL.PACKET_SCREEN_FACTOR) / INTERNAL.PACKET_POSITION_FACTOR);
                bScale = Math.Min(Math.Max(bScale, int.MinValue), int.MaxValue);
                return (int)bScale;
            }

            /// <summary>
            /// Multiplies by 65535/10240 and clamps to 0 to 65535. A raw 1024 gives 6553.5 and
            /// returns 6553, 10240 gives 65535, and 20000 gives about 127998, which is clamped to
            /// 65535.
            /// </summary>
            private static ushort ScaledUshort(ushort dimension)
            {
                float bScale = ((dimension * INTERNAL.PACKET_SCREEN_FACTOR) / INTERNAL.PACKET_WIDTH_FACTOR);
                bScale = Math.Min(Math.Max(bScale, ushort.MinValue), ushort.MaxValue);
                return (ushort)bScale;
            }
        }
    }
}
