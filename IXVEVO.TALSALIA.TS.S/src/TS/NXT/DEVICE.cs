/*
 * Builds and reads fixed 65-byte HID report packets for a USB touch device, whose USB and HID
 * identifiers are the public constants here. DEVICE_PACKET wraps one byte array: byte 0 is a
 * report id chosen from DeviceId, byte 1 a signal letter, byte 2 the count of bytes from byte 3
 * onward, byte 3 the command or first touch status, and any data from byte 4. Set DeviceId before
 * anything else, because GetReportId reads it both to write byte 0 and to recognise incoming
 * packets. Then set Command or Reset, which clear the buffer, before any data setter. Incoming
 * packets go into the array from GetBuffer; the Is* checks guard every reader, which returns zero
 * or UNKNOWN when the header does not match.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

namespace IXVEVO.TALSALIA.TS.NXT
{
    public static class DEVICE
    {
        public const ushort DEVICE_VID = 0x1936;      // Device Vendor
        public const ushort DEVICE_PID = 0x0001;      // Device Product
        public const byte DEVICE_MI = 0x01;            // Multiple Interfaces
        public const ushort DEVICE_REV = 0x0100;      // Release Number
        public const ushort DEVICE_USAGE = 0x0001;    // Usage for HID Device
        public const ushort DEVICE_PAGE = 0xFFA0;     // Usage Page for HID Device
        public const ushort DEVICE_INPUT = 0x0041;    // Input Report Size
        public const ushort DEVICE_OUTPUT = 0x0041;    // Output Report Size
        /// <summary>
        /// Equals DEVICE_INPUT and DEVICE_OUTPUT (0x41). It is both the length InitializeStructure
        /// allocates and the marshalled array size, so the three must change together.
        /// </summary>
        public const int DEVICE_PACKET_SIZE = 65;

		private static class INTERNAL
		{
			/// <summary>
			/// One touch block spans bytes 3 to 15: status, a 4-byte X, a 4-byte Y, then 2-byte
			/// width and height. Byte 2 of a touch packet must equal 13 for one touch or 26 for
			/// two, otherwise IsTouch rejects the packet.
			/// </summary>
			public const byte PACKET_TOUCH_LENGTH = 13;
			public const byte PACKET_2TOUCH_LENGTH = PACKET_TOUCH_LENGTH + PACKET_TOUCH_LENGTH;
			public const float PACKET_WIDTH_PIXEL_NUMBER = 0x0400;	// 1024
			public const float PACKET_WIDTH_PIXEL_FACTOR = 0x0A;	// 10
			/// <summary>
			/// Divisor ScaledUshort uses, so a raw width or height of 10240 maps to the full 65535.
			/// </summary>
			public const float PACKET_WIDTH_FACTOR = PACKET_WIDTH_PIXEL_NUMBER * PACKET_WIDTH_PIXEL_FACTOR;		// 1024 * 10 = 10240
			/// <summary>
			/// ScaledFloat multiplies by PACKET_SCREEN_FACTOR and divides by this, so a raw
			/// coordinate of 32767 becomes 65535.
			/// </summary>
			public const float PACKET_POSITION_FACTOR = 0x7FFF;	// 32767
			public const float PACKET_SCREEN_FACTOR = 0xFFFF;		// 65535

			/// <summary>
			/// Written to byte 0 by GetReportId and compared against byte 0 by every Is* check.
			/// </summary>
			public enum PACKET_REPORT_ID : byte
			{
				PACKET_JAN_REPORT_ID = 0x00,	// Report Id
				PACKET_TRUERANGE_REPORT_ID = 0x06,	// Report Id
			}

			/// <summary>
			/// Byte 1 of every packet, stored as ASCII letters; it separates commands, loopback,
			/// reset, status and touch packets.
			/// </summary>
			public enum PACKET_SIGNAL : byte
			{
				PACKET_SIGNAL_NONE = 0x00,
				PACKET_SIGNAL_COMMAND = (byte) 'C',
				PACKET_SIGNAL_STATUS = (byte) 'E',
				PACKET_SIGNAL_LBACK = (byte) 'L',
				PACKET_SIGNAL_RESET = (byte) 'T',
				PACKET_SIGNAL_MTOUCH = (byte) 'X',
			}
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

        /// <summary>
        /// Stored in byte 3. The two loopback values get the 'L' signal from the Command setter;
        /// every other non-NONE value gets 'C'. The Reset setter alone writes FACTORY or HARD with
        /// the 'T' signal.
        /// </summary>
        public enum PACKET_COMMAND : byte
        {
            PACKET_COMMAND_NONE = 0x00,

            // READ COMMAND
            PACKET_COMMAND_MODEL = 0x10,
            PACKET_COMMAND_FIRMWARE = 0x11,
            PACKET_COMMAND_SERIAL = 0x12,
            PACKET_COMMAND_HARDWARE = 0x20,

            PACKET_COMMAND_CALIB = 0x21,
            PACKET_COMMAND_RTCLK = 0x30,
            PACKET_COMMAND_DBLCLK = 0x31,
            PACKET_COMMAND_MODE = 0x32,
            PACKET_COMMAND_DRAG = 0x33,
            PACKET_COMMAND_TIME = 0x34,
            PACKET_COMMAND_TONE = 0x35,
            PACKET_COMMAND_KEY = 0x40,
            PACKET_COMMAND_STROKE = 0x41,

            // RESET COMMAND
            PACKET_COMMAND_FACTORY = 0x4C,
            PACKET_COMMAND_HARD = 0x52,

            // LOOP BACK COMMAND
            PACKET_COMMAND_MOUSE_LBACK = 0x01,
            PACKET_COMMAND_DIGITIZER_LBACK = 0x02,
        }

        /// <summary>
        /// Cast straight from byte 3 for the first touch and byte 16 for the second, so a byte
        /// outside 0 to 3 yields an unnamed enum value.
        /// </summary>
        public enum PACKET_TOUCH_STATUS : byte
        {
            PACKET_TOUCH_STATUS_UNKNOWN = 0x00,
            PACKET_TOUCH_STATUS_DOWN = 0x01,
            PACKET_TOUCH_STATUS_TOUCHING = 0x02,
            PACKET_TOUCH_STATUS_UP = 0x03,
        }

		/// <summary>
		/// Pack = 1 keeps the five bytes contiguous in field order. DataLBack copies them to packet
		/// bytes 4 to 8.
		/// </summary>
		[ 
			StructLayout ( LayoutKind.Sequential, Pack = 1 ) 
		]
		public struct LBACK_DATA
		{   
			byte _lbProp;
			byte _lowX;
			byte _hiX;
			byte _lowY;
			byte _hiY;

			/// <summary>
			/// Keeps bits 0 to 7 of the int; 0x1234 gives 0x34.
			/// </summary>
			private byte LoByte(int word) 
			{	
				return ( ( (byte) ( (word) & 0xFF ) ) ); 
			} 

			/// <summary>
			/// Keeps bits 8 to 15 only, so higher bits are lost. 70000 (0x11170) gives 0x11, and
			/// with LoByte it reads back as 0x1170.
			/// </summary>
			private byte HiByte(int word) 
			{	
				return ( ( (byte) ( ( (word) & 0xFF00 ) >> 8 ) ) ); 
			} 

			/// <summary>
			/// Splits each coordinate into low and high bytes, low first. For pos (300, 20), 300 =
			/// 0x012C gives LowX 0x2C and HiX 0x01, and Y gives 0x14 and 0x00.
			/// </summary>
			public void Initialize ( byte lbProp, Point pos )
			{
				_lbProp = lbProp;
				_lowX = LoByte ( pos.X );
                _lowY = LoByte ( pos.Y );
                _hiX = HiByte ( pos.X );
                _hiY = HiByte ( pos.Y );
			}

            #region LBack Data	
			public byte LBProp
			{	
				get { return _lbProp; }
			}

			public byte LowX
			{	
				get { return _lowX; }
			}

			public byte HiX
			{	
				get { return _hiX; }
			}
			public byte LowY
			{	
				get { return _lowY; }
			}

			public byte HiY
			{	
				get { return _hiY; }
			}
            #endregion LBack Data

		}
			

        [ 
            StructLayout ( LayoutKind.Sequential, Pack = 1 )
        ]
        public struct DEVICE_PACKET
        {
            /// <summary>
            /// Makes the array marshal inline as exactly DEVICE_PACKET_SIZE bytes rather than as a
            /// reference.
            /// </summary>
            [ 
                MarshalAs ( UnmanagedType.ByValArray, SizeConst = DEVICE_PACKET_SIZE )
            ]
            private byte[] _buffer;

            /// <summary>
            /// Only GetReportId reads this. It has no getter, and its default of 0 falls into the
            /// default report id.
            /// </summary>
            private ushort deviceID;

            #region Device ID
            /// <summary>
            /// Device ID.
            /// </summary>
            public ushort DeviceId
            { 
                set { deviceID = value; } 
            }
            #endregion Device ID

            #region Buffer
            /// <summary>
            /// Allocates on first use, otherwise zeroes in place. Copies of this struct share the
            /// same array reference, so zeroing also clears what the copies see.
            /// </summary>
            private void InitializeStructure ()
            {
                if ( _buffer == null )
                {
                    _buffer = new byte[ DEVICE_PACKET_SIZE ];
                }
                else
                {
                    for (int i = 0; i < _buffer.Length; i++)
                    {
                        _buffer[i] = 0;
                    }
                }
            }

			/// <summary>
			/// Same as InitializeStructure: leaves an all-zero buffer of DEVICE_PACKET_SIZE bytes.
			/// </summary>
			internal void Clear ()
			{
				InitializeStructure ();
			}
			
            /// <summary>
            /// Returns the live array, not a copy. Writing a received report into it is how
            /// incoming data reaches the Is* and value properties.
            /// </summary>
            public byte[] GetBuffer ()
            {
                if (_buffer == null)
                {
                    InitializeStructure ();
                }
                return _buffer;
            }
            #endregion Buffer

            #region Data Field
            /// <summary>
            /// Goes through the Command getter, so it is false unless the header carries a 'C' or
            /// 'L' signal. That also keeps DataByte from touching a null buffer.
            /// </summary>
            public bool CanHaveDataByte ()
            {
                if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_CALIB) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_RTCLK) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DBLCLK) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_MODE) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_TIME) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_TONE) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_KEY) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_STROKE))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// DRAG is the only command whose payload is two bytes.
            /// </summary>
            public bool CanHaveDataUshort()
            {
                if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DRAG))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// True only for the two loopback commands; only then does DataLBack write.
            /// </summary>
            public bool CanHaveDataLBack()
            {
                if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK) ||
                    Command.Equals(PACKET_COMMAND.PACKET_COMMAND_MOUSE_LBACK))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// The setter always clears the buffer first. Even NONE leaves an all-zero packet,
            /// which no Is* check accepts.
            /// </summary>
            public PACKET_COMMAND Command
            {
                set
                {
                    InitializeStructure();
                    if (!value.Equals(PACKET_COMMAND.PACKET_COMMAND_NONE))
                    {
						if ( value.Equals ( PACKET_COMMAND.PACKET_COMMAND_MOUSE_LBACK ) || 
							 value.Equals ( PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK ) )
						{
							SetLoopBackCommand(value);
						}
						else
						{
							SetCommand(value);
						}
                    }
                }
                // Returns byte 3 only when IsCommand accepts the header, so a loopback command
                // reads back here too.
                get
                {
                    if (IsCommand)
                    {
                        return (PACKET_COMMAND)_buffer[3];
                    }
                    else
                    {
                        return PACKET_COMMAND.PACKET_COMMAND_NONE;
                    }
                }
            }


            /// <summary>
            /// Byte 2 is 0x07 because a loopback packet runs from byte 3 through byte 9. DataLBack
            /// fills bytes 4 to 9 and leaves this count alone.
            /// </summary>
            private void SetLoopBackCommand ( PACKET_COMMAND command )
            {
                if (_buffer != null)
                {
                    _buffer[0] = GetReportId();
                    _buffer[1] = (byte) INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_LBACK;
                    _buffer[2] = 0x07;
					_buffer[3] = (byte) command;
                }
            }

			/// <summary>
			/// Byte 2 is 0x01 because only the command byte follows. The data setters raise it to
			/// 0x02 or 0x03.
			/// </summary>
			private void SetCommand(PACKET_COMMAND command)
			{
				if ( _buffer != null )
				{
                    _buffer[0] = GetReportId();
                    _buffer[1] = (byte) INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_COMMAND;
                    _buffer[2] = 0x01;
					_buffer[3] = (byte) command;
				}
			}


            /// <summary>
            /// DeviceId 1, 3 and every unlisted value, including the default 0, give 0x00; only 6
            /// gives 0x06. A packet with report id 6 is therefore recognised only when DeviceId is
            /// 6.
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

                    default:
                        return (byte)INTERNAL.PACKET_REPORT_ID.PACKET_JAN_REPORT_ID;
                }
            }

			/// <summary>
			/// Set Command first: for commands outside CanHaveDataByte the value is silently
			/// dropped. Writing sets byte 2 to 0x02, and the getter returns 0 unless byte 2 is
			/// exactly 0x02.
			/// </summary>
			public byte DataByte
			{
				set
				{
					if (CanHaveDataByte())
					{
                        _buffer[2] = 0x02;
						_buffer[4] = value;
					}
				}
				get
				{
                    if (CanHaveDataByte() && _buffer[2] == 0x02)
					{
						return _buffer[4];
					}
					else
					{
						return 0x00;
					}
				}
			}

			/// <summary>
			/// Stored high byte first on a little-endian host: DRAG with 500 (0x01F4) writes 0x01
			/// to byte 4 and 0xF4 to byte 5. The getter rebuilds 500 from byte 4 as high and byte 5
			/// as low, and needs byte 2 to be 0x03.
			/// </summary>
			public ushort DataUshort
			{
				set
				{
					if (CanHaveDataUshort())
					{
                        _buffer[2] = 0x03;
                        byte[] pkt = BitConverter.GetBytes(value);
                        _buffer[4] = pkt[1];
                        _buffer[5] = pkt[0];
					}
				}

				get
				{
                    if (CanHaveDataUshort() && _buffer[2] == 0x03)
					{
                        ushort retVal;
                        retVal = _buffer[4];
                        retVal <<= 8;
                        retVal |= _buffer[5];

                        return retVal;
					}
					else
					{
						return 0;
					}
				}
			}

			/// <summary>
			/// Setter only. Byte 2 keeps the 0x07 written by SetLoopBackCommand, and byte 9 is
			/// zeroed because Clear may not have run since an earlier packet.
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
                        _buffer[9] = 0;
					}
				}
			}
            #endregion Data Field

            #region Model Name
            /// <summary>
            /// Reads a reply: byte 3 must be MODEL with a 'C' or 'L' header and byte 2 must be
            /// 0x03. Bytes 4 and 5 form a big-endian value, so 0x12, 0x34 gives 4660.
            /// </summary>
            public ushort Model
            {
                get
                {
                    if ( Command.Equals ( PACKET_COMMAND.PACKET_COMMAND_MODEL ) && _buffer[2] == 0x03 )
                    {
                        return (ushort) ( ( _buffer[4] << 8 ) + _buffer[5] );
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            #endregion Model Name

            #region Firmware       
            /// <summary>
            /// Byte 4 of a FIRMWARE reply whose byte 2 is 0x03; Minor below reads byte 5 under the
            /// same check.
            /// </summary>
            public byte Major
            {
                get
                {
                    if ( Command.Equals ( PACKET_COMMAND.PACKET_COMMAND_FIRMWARE ) && _buffer[2] == 0x03 )
                    {
                        return _buffer[4];
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            public byte Minor
            {
                get
                {
                    if ( Command.Equals(PACKET_COMMAND.PACKET_COMMAND_FIRMWARE) && _buffer[2] == 0x03 )
                    {
                        return _buffer[5];
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            #endregion Firmware

            #region Serial
            /// <summary>
            /// Needs byte 2 to be 0x05, four bytes after the command. Bytes 4 to 7 are big-endian,
            /// so on a little-endian host they are reversed first; 00 01 E2 40 gives 123456.
            /// </summary>
            public uint Serial
            {
                get
                {
                    if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_SERIAL) && _buffer[2] == 0x05)
                    {
                        if (BitConverter.IsLittleEndian == false)
                        {
                            return BitConverter.ToUInt32(_buffer, 4);
                        }
                        else
                        {   // convert Big Endian to Little Endian
                            byte[] serial = { _buffer[7], _buffer[6], _buffer[5], _buffer[4] };

                            return BitConverter.ToUInt32(serial, 0);
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            #endregion Serial

            #region Hardware
            /// <summary>
            /// Single data byte, so byte 2 must be 0x02.
            /// </summary>
            public byte Hardware
            {
                get
                {
                    if (Command.Equals(PACKET_COMMAND.PACKET_COMMAND_HARDWARE) && _buffer[2] == 0x02)
                    {
                        return _buffer[4];
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            #endregion Hardware

            #region Reset
            /// <summary>
            /// Clears the buffer first. Only FACTORY or HARD then write a 'T' header; any other
            /// value leaves the packet all zero.
            /// </summary>
            public PACKET_COMMAND Reset
            {
                set
                {
                    InitializeStructure();
                    if (value.Equals(PACKET_COMMAND.PACKET_COMMAND_FACTORY) ||
                        value.Equals(PACKET_COMMAND.PACKET_COMMAND_HARD))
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
            #endregion Reset

            #region Signal Cases
            /// <summary>
            /// Checks only report id and signal. Byte 2 and byte 3 are not checked.
            /// </summary>
            public bool IsReset
            {
                get
                {
                    if (_buffer != null && _buffer[0] == GetReportId() && _buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_RESET)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            /// <summary>
            /// Accepts both 'C' and 'L', so the Command getter and every CanHaveData check work for
            /// loopback packets as well.
            /// </summary>
            public bool IsCommand
            {
                get
                {
                    if (_buffer != null && _buffer[0] == GetReportId() &&
                        (_buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_COMMAND || _buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_LBACK))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            /// <summary>
            /// Requires byte 2 to be 0x01, so a status packet carries exactly one byte, which
            /// Status returns from byte 3.
            /// </summary>
            public bool IsStatus
            {
                get
                {
                    if (_buffer != null && _buffer[0] == GetReportId() &&
                        _buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_STATUS && _buffer[2] == 0x01)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            public byte Status
            {
                get
                {
                    if (IsStatus)
                    {
                        return _buffer[3];
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// Checks the report id, the 'X' signal and a byte 2 of 13 or 26. Every Touch property
            /// depends on this, and the buffer is long enough for both blocks.
            /// </summary>
            public bool IsTouch
            {
                get
                {
                    if (_buffer != null && _buffer[0] == GetReportId() &&
                        _buffer[1] == (byte)INTERNAL.PACKET_SIGNAL.PACKET_SIGNAL_MTOUCH && 
                        (_buffer[2]==(byte)DEVICE.INTERNAL.PACKET_TOUCH_LENGTH ||
						_buffer[2] == (byte) DEVICE.INTERNAL.PACKET_2TOUCH_LENGTH ) )
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
			/// <summary>
			/// Gates all Touch2 properties, which read bytes 16 to 28 and return 0 or UNKNOWN for a
			/// one-touch packet.
			/// </summary>
			public bool IsTwoTouch
			{
				get
				{
					if ( IsTouch && _buffer[2] == (byte) DEVICE.INTERNAL.PACKET_2TOUCH_LENGTH )
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			// Extract Touch 
			public PACKET_TOUCH_STATUS Touch1
			{
				get
				{
					if ( IsTouch )
					{
						return (PACKET_TOUCH_STATUS) _buffer[3];
					}
					else
					{
						return PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UNKNOWN;
					}
				}
			}
			/// <summary>
			/// Bytes 4 to 7 hold a big-endian IEEE float. On a little-endian host they are reversed
			/// before BitConverter, then ScaledFloat maps 32767.0 to 65535.
			/// </summary>
			public int Touch1X
			{   get
				{   
					if ( IsTouch )
					{   
                        if ( BitConverter.IsLittleEndian == false )
						{	
							return ScaledFloat ( BitConverter.ToSingle ( _buffer, 4 ) );
						}
						else
						{                            
                            // convert Big Endian to Little Endian
                            byte[] touchX = { _buffer[7], _buffer[6], _buffer[5], _buffer[4] };
                            
							return ScaledFloat ( BitConverter.ToSingle ( touchX, 0 ) );
						}
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Same decoding as Touch1X, from bytes 8 to 11.
			/// </summary>
			public int Touch1Y
			{
				get
				{
					if ( IsTouch )
					{
                        if (BitConverter.IsLittleEndian == false)
						{	
							return ScaledFloat ( BitConverter.ToSingle ( _buffer, 8 ) );
						}
						else
						{
                            // convert Big Endian to Little Endian
                            byte[] touchY = { _buffer[11], _buffer[10], _buffer[9], _buffer[8] };
                            
							return ScaledFloat (BitConverter.ToSingle(touchY, 0));
						}
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Bytes 12 and 13, high byte first. A raw 1024 scales to 1024 * 65535 / 10240 =
			/// 6553.5, truncated to 6553.
			/// </summary>
			public ushort Touch1W
			{
				get
				{
					if ( IsTouch )
					{
						ushort width;
						width = _buffer[12];
						width <<= 8;
						width |= _buffer[13];

						return ScaledUshort ( width );

					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Bytes 14 and 15, decoded and scaled like Touch1W.
			/// </summary>
			public ushort Touch1H
			{
				get
				{
					if ( IsTouch )
					{
						ushort height;
						height = _buffer[14];
						height <<= 8;
						height |= _buffer[15];

						return ScaledUshort ( height );
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Status of the second block, at byte 16 right after the first 13-byte block.
			/// </summary>
			public PACKET_TOUCH_STATUS Touch2
			{
				get
				{
					if ( IsTwoTouch )
					{
						return (PACKET_TOUCH_STATUS) _buffer[16];
					}
					else
					{
						return PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UNKNOWN;
					}
				}
			}
			/// <summary>
			/// Bytes 17 to 20, decoded like Touch1X.
			/// </summary>
			public int Touch2X
			{   get
				{   
					if ( IsTwoTouch )
					{   
                        if (BitConverter.IsLittleEndian == false)
						{	
							return ScaledFloat ( BitConverter.ToSingle ( _buffer, 17 ) );
						}
						else
						{                            
                            // convert Big Endian to Little Endian
                            byte[] touchX = { _buffer[20], _buffer[19], _buffer[18], _buffer[17] };
                            
							return ScaledFloat ( BitConverter.ToSingle ( touchX, 0 ) );
						}
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Bytes 21 to 24, decoded like Touch1Y.
			/// </summary>
			public int Touch2Y
			{
				get
				{   
					if ( IsTwoTouch )
					{
                        if ( BitConverter.IsLittleEndian == false )
						{	
							return ScaledFloat ( BitConverter.ToSingle ( _buffer, 21 ) );
						}
						else
						{
                            // convert Big Endian to Little Endian
                            byte[] touchY = { _buffer[24], _buffer[23], _buffer[22], _buffer[21] };
                            
							return ScaledFloat (BitConverter.ToSingle(touchY, 0));
						}
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Bytes 25 and 26, high byte first, scaled like Touch1W.
			/// </summary>
			public ushort Touch2W
			{
				get
				{
					if ( IsTwoTouch )
					{
						ushort width;
						width = _buffer[25];
						width <<= 8;
						width |= _buffer[26];

						return ScaledUshort ( width );

					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Bytes 27 and 28, the last bytes counted by a byte 2 of 26.
			/// </summary>
			public ushort Touch2H
			{
				get
				{
					if ( IsTwoTouch )
					{
						ushort height;
						height = _buffer[27];
						height <<= 8;
						height |= _buffer[28];

						return ScaledUshort ( height );
					}
					else
					{
						return 0;
					}
				}
			}

			/// <summary>
			/// Multiplies by 65535 / 32767, about 2.00003, then clamps to the int range before the
			/// cast, which truncates toward zero. A raw 1.7 gives about 3.4, then 3; a raw -1.0
			/// gives -2.
			/// </summary>
			private static int ScaledFloat(float dimension)
			{
				float retVal = ( dimension * (float) INTERNAL.PACKET_SCREEN_FACTOR) / (float) INTERNAL.PACKET_POSITION_FACTOR;
				retVal = (float)Math.Min(Math.Max(retVal, 
                                                  Int32.MinValue), 
			                  Int32.MaxValue );
				return (int) retVal;
			}

			/// <summary>
			/// Multiplies by 65535 / 10240, then clamps to 0 to 65535. Any raw value above 10240
			/// saturates: 65535 would give about 419417.6, clamped to 65535.
			/// </summary>
			private static ushort ScaledUshort(ushort dimension)
			{
				float retVal = (float) ( (float) dimension * (float) INTERNAL.PACKET_SCREEN_FACTOR) / (float) INTERNAL.PACKET_WIDTH_FACTOR;
				retVal = Math.Min(Math.Max(retVal, 
                                           UInt16.MinValue), 
                                  UInt16.MaxValue);
				return (ushort) retVal;               
			}
            #endregion Signal Cases
        }
    }    
}
