/*
 * Tests the service assembly, reached through the extern alias. It checks how DEVICE_PACKET lays
 * out command, reset, loopback and touch reports in its byte buffer, and how a device-interface
 * broadcast exposes its path. It checks the native sizes of the HID parser structures. It also
 * checks how the shipped configuration, Profile and DeviceState turn device settings into the
 * pockets clients see, and how they track which values are valid or still to be requested.
 */
extern alias service;

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using IXVEVO.TALSALIA.MS.USER32;
using IXVEVO.TALSALIA.TS.USR;
using Xunit;
using DeviceState = service::IXVEVO.TALSALIA.TS.FRM.DeviceState;
using DeviceStateType = service::IXVEVO.TALSALIA.TS.FRM.DeviceStateType;
using Profile = service::IXVEVO.TALSALIA.TS.FRM.Profile;
using ServiceConfig = service::IXVEVO.TALSALIA.TS.S.ServiceConfig;
using DEVICE = service::IXVEVO.TALSALIA.TS.NXT.DEVICE;
using PI = service::IXVEVO.TALSALIA.MS.HID.PI;

namespace IXVEVO.TALSALIA.Tests
{
    public class DevicePacketTests
    {
        /// <summary>
        /// Builds a command packet; DeviceId selects the product, and with it the report id in byte
        /// 0.
        /// </summary>
        static DEVICE.DEVICE_PACKET Packet(ushort productId, DEVICE.PACKET_COMMAND command)
        {
            DEVICE.DEVICE_PACKET packet = new DEVICE.DEVICE_PACKET();
            packet.DeviceId = productId;
            packet.Command = command;
            return packet;
        }

        /// <summary>
        /// Copies the first count bytes of the packet's buffer, so a test compares only the header
        /// and the value bytes.
        /// </summary>
        static byte[] Head(DEVICE.DEVICE_PACKET packet, int count)
        {
            byte[] head = new byte[count];
            Array.Copy(packet.GetBuffer(), head, count);
            return head;
        }

        [Fact]
        public void CommandPacketsCarryTheReportIdOfTheProductAndTheirValueSlot()
        {
            // The layout is the report id, a type letter, a count of the command and value bytes,
            // then the command. Product 1 maps to report id 0, and product 6 to report id 6.
            Assert.Equal(new byte[] { 0x00, (byte)'C', 0x01, 0x32 }, Head(Packet(1, DEVICE.PACKET_COMMAND.PACKET_COMMAND_MODE), 4));
            Assert.Equal(new byte[] { 0x06, (byte)'C', 0x01, 0x11 }, Head(Packet(6, DEVICE.PACKET_COMMAND.PACKET_COMMAND_FIRMWARE), 4));

            DEVICE.DEVICE_PACKET time = Packet(1, DEVICE.PACKET_COMMAND.PACKET_COMMAND_TIME);
            Assert.True(time.CanHaveDataByte());
            // A byte-valued command stores its value right after the command and raises the count
            // from 1 to 2.
            time.DataByte = 9;
            Assert.Equal(new byte[] { 0x00, (byte)'C', 0x02, 0x34, 9 }, Head(time, 5));
            time.DataUshort = 300; // not a ushort command: ignored
            Assert.Equal(9, time.DataByte);

            DEVICE.DEVICE_PACKET drag = Packet(1, DEVICE.PACKET_COMMAND.PACKET_COMMAND_DRAG);
            Assert.False(drag.CanHaveDataByte());
            // A ushort command stores its value big-endian: 300 is 0x012C, written as 0x01 then
            // 0x2C, and the count becomes 3.
            drag.DataUshort = 300;
            Assert.Equal(new byte[] { 0x00, (byte)'C', 0x03, 0x33, 0x01, 0x2C }, Head(drag, 6));
            Assert.Equal(300, drag.DataUshort);
        }

        [Fact]
        public void ResetAndLoopBackPackets()
        {
            DEVICE.DEVICE_PACKET reset = new DEVICE.DEVICE_PACKET();
            reset.DeviceId = 6;
            // Setting Reset writes the header with the type letter 'T' instead of 'C', and IsReset
            // reads it back.
            reset.Reset = DEVICE.PACKET_COMMAND.PACKET_COMMAND_FACTORY;
            Assert.Equal(new byte[] { 0x06, (byte)'T', 0x01, 0x4C }, Head(reset, 4));
            Assert.True(reset.IsReset);

            DEVICE.DEVICE_PACKET lback = Packet(1, DEVICE.PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK);
            DEVICE.LBACK_DATA data = new DEVICE.LBACK_DATA();
            data.Initialize((byte)LB_STYLUS_PROP.TIP_SWITCH, new Point(0x1234, 0x0567));
            // After the count byte 7 come two bytes, then X 0x1234 as 34 12 and Y 0x0567 as 67 05,
            // then a zero byte. Here the coordinates are low byte first, unlike the ushort command
            // value. Command reads back as loopback from the 'L' type letter.
            lback.DataLBack = data;
            Assert.Equal(new byte[] { 0x00, (byte)'L', 0x07, 0x02, 0x02, 0x34, 0x12, 0x67, 0x05, 0x00 }, Head(lback, 10));
            Assert.Equal(DEVICE.PACKET_COMMAND.PACKET_COMMAND_DIGITIZER_LBACK, lback.Command);
        }

        /// <summary>
        /// Writes one 13-byte touch record at offset at. It holds the status, X and Y as floats
        /// with their bytes reversed from BitConverter's order, then width and height as big-endian
        /// ushorts.
        /// </summary>
        static void PutTouch(byte[] buffer, int at, DEVICE.PACKET_TOUCH_STATUS status, float x, float y, ushort w, ushort h)
        {
            buffer[at] = (byte)status;
            byte[] bx = BitConverter.GetBytes(x), by = BitConverter.GetBytes(y);
            Array.Reverse(bx);
            Array.Reverse(by);
            bx.CopyTo(buffer, at + 1);
            by.CopyTo(buffer, at + 5);
            buffer[at + 9] = (byte)(w >> 8); buffer[at + 10] = (byte)w;
            buffer[at + 11] = (byte)(h >> 8); buffer[at + 12] = (byte)h;
        }

        [Fact]
        public void TouchReportsAreScaledToTheScreenRange()
        {
            DEVICE.DEVICE_PACKET one = new DEVICE.DEVICE_PACKET();
            one.DeviceId = 1;
            byte[] buffer = one.GetBuffer();
            // Type letter 'X' with count 13 holds one touch record; count 26 later makes room for
            // a second record at offset 16, right after the first.
            buffer[1] = (byte)'X';
            buffer[2] = 13;
            // device positions run to 0x7FFF and sizes to 10240; both are scaled to 0xFFFF
            PutTouch(buffer, 3, DEVICE.PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_DOWN, 32767f, 0f, 5120, 1024);

            Assert.True(one.IsTouch);
            Assert.False(one.IsTwoTouch);
            Assert.False(one.IsCommand);
            Assert.Equal(DEVICE.PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_DOWN, one.Touch1);
            // Traced through the scaling: X 32767 becomes 65535. Width 5120 of 10240 gives
            // 32767.5, truncated to 32767, and height 1024 gives 6553.5, truncated to 6553.
            Assert.Equal(65535, one.Touch1X);
            Assert.Equal(0, one.Touch1Y);
            Assert.Equal(32767, one.Touch1W);
            Assert.Equal(6553, one.Touch1H);
            // With count 13, the second touch reads as unknown.
            Assert.Equal(DEVICE.PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UNKNOWN, one.Touch2);

            buffer[2] = 26;
            PutTouch(buffer, 16, DEVICE.PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UP, 16383.5f, 32767f, 10240, 0);
            Assert.True(one.IsTwoTouch);
            Assert.Equal(DEVICE.PACKET_TOUCH_STATUS.PACKET_TOUCH_STATUS_UP, one.Touch2);
            // 16383.5 is half of 32767, so X scales to 32767. Width 10240 is the full 65535, and a
            // height of 0 stays 0.
            Assert.Equal(32767, one.Touch2X);
            Assert.Equal(65535, one.Touch2Y);
            Assert.Equal(65535, one.Touch2W);
            Assert.Equal(0, one.Touch2H);

            // the same bytes under another product's report id are no touch
            one.DeviceId = 6;
            // The touch getters then read 0.
            Assert.False(one.IsTouch);
            Assert.Equal(0, one.Touch1X);
        }
        [Fact]
        public void DeviceInterfaceBroadcastNameCoversTheWholePath()
        {
            // as Windows writes it: the fixed part, then the path and its terminator in UTF-16
            const string path = @"\\?\hid#vid_0001&pid_0002#7&1a2b3c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
            // Only the fixed part's Offset() is used here: the byte offset where the name begins.
            DBT.DEV_BROADCAST_DEVICEINTERFACE fixedPart = new DBT.DEV_BROADCAST_DEVICEINTERFACE();
            byte[] name = Encoding.Unicode.GetBytes(path + "\0");
            IntPtr broadcast = Marshal.AllocHGlobal(fixedPart.Offset() + name.Length);
            try
            {
                // The first int holds the block's whole size, the fixed part plus the name, and
                // the int at offset 4 holds the device type.
                Marshal.WriteInt32(broadcast, fixedPart.Offset() + name.Length);
                Marshal.WriteInt32(broadcast, 4, (int)DBT.DBT_DEVTYP.DBT_DEVTYP_DEVICEINTERFACE);
                Marshal.Copy(name, 0, broadcast + fixedPart.Offset(), name.Length);

                // Marshalling reads only the fixed part. Length() must then cover at least the
                // path's characters, so that the string read from Offset() starts with the full
                // path.
                DBT.DEV_BROADCAST_DEVICEINTERFACE received = (DBT.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(broadcast, typeof(DBT.DEV_BROADCAST_DEVICEINTERFACE));

                Assert.StartsWith(path, Marshal.PtrToStringUni(broadcast + received.Offset(), received.Length()));
            }
            finally
            {
                // The block is unmanaged, so it is freed in finally even when an assertion fails.
                Marshal.FreeHGlobal(broadcast);
            }
        }
        [Fact]
        public void HidParserStructuresHaveTheNativeLayout()
        {
            // HIDP_DATA: DataIndex, Reserved, then RawValue or On at 4; eight bytes an entry
            Assert.Equal(8, Marshal.SizeOf(typeof(PI.HIDP_DATA)));
            Assert.Equal(new IntPtr(4), Marshal.OffsetOf(typeof(PI.HIDP_DATA), "RawValue"));
            // the bit fields of a link collection node and of the modifier state share one word
            Assert.Equal(16 + IntPtr.Size, Marshal.SizeOf(typeof(PI.HIDP_LINK_COLLECTION_NODE)));
            Assert.Equal(4, Marshal.SizeOf(typeof(PI.HIDP_KEYBOARD_MODIFIER_STATE)));
        }
    }



    public class ServiceSettingsTests
    {
        [Fact]
        public void ShippedConfigurationGivesTheDeviceAndItsOemSettings()
        {
            // The shipped configuration must list exactly one device, and each of its identifying
            // fields must equal the matching DEVICE constant.
            var device = Assert.Single(ServiceConfig.GetTsDeviceInfo());
            Assert.Equal(DEVICE.DEVICE_VID, device.VendorId);
            Assert.Equal(DEVICE.DEVICE_PID, device.ProductId);
            Assert.Equal(DEVICE.DEVICE_MI, device.DeviceMi);
            Assert.Equal(DEVICE.DEVICE_REV, device.DeviceRev);
            Assert.Equal(DEVICE.DEVICE_USAGE, device.DeviceUsage);
            Assert.Equal(DEVICE.DEVICE_PAGE, device.DevicePage);
            Assert.Equal(DEVICE.DEVICE_INPUT, device.DeviceInput);
            Assert.Equal(DEVICE.DEVICE_OUTPUT, device.DeviceOutput);

            // Its single OEM settings entry is keyed by the same product id and holds the default
            // of each setting.
            DeviceState oem = Assert.Single(ServiceConfig.GetTsSettings());
            Assert.Equal(device.ProductId, oem.ID);
            Assert.Equal(CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_DEFAULT, oem.buzzertime);
            Assert.Equal(CMN_DEFS.PACKET_DATA.BUZZER.TONE.PACKET_BUZZER_TONE_DEFAULT, oem.buzzertone);
            Assert.Equal((byte)CMN_DEFS.PACKET_DATA.CALIBRATION.PACKET_CALIBRATION_KEY_DEFAULT, oem.calibrationkey);
            Assert.Equal(CMN_DEFS.PACKET_DATA.CALIBRATION.STROKE.PACKET_CALIBRATION_STROKE_DEFAULT, oem.calibrationstroke);
            Assert.Equal(CMN_DEFS.PACKET_DATA.DOUBLE_CLICK.PACKET_DBLCLK_TIME_DEFAULT, oem.doubleclick);
            Assert.Equal(CMN_DEFS.PACKET_DATA.DRAG.PACKET_DRAG_THRESHOLD_DEFAULT, oem.dragthreshold);
            Assert.Equal(CMN_DEFS.PACKET_DATA.REPORT.PACKET_REPORT_MODE_DEFAULT, oem.mode);
            Assert.Equal(CMN_DEFS.PACKET_DATA.RIGHT_CLICK.PACKET_RTCLK_DELAY_DEFAULT, oem.rightclickdelay);
            // the settings are valid, what only the device can tell is not
            Assert.True(oem.anyvalid);
            Assert.True(oem.buzzertimevalid && oem.modevalid && oem.dragthresholdvalid);
            Assert.False(oem.modelvalid || oem.fwvalid || oem.serialvalid || oem.allvalid);
        }

        [Fact]
        public void ProfileTurnsDeviceStatesIntoThePocketsClientsSee()
        {
            Profile profile = new Profile();
            // Init loads the OEM state, which becomes both the OEM value and the request value of
            // each pocket.
            profile.Init(Assert.Single(ServiceConfig.GetTsSettings()));

            var pockets = profile.CurrentProfile;
            Assert.Equal((byte)PKTID.BUZZERTIME, pockets.buzzerTime.PropertyId);
            // The expected numbers are the shipped OEM values and each pocket's fixed range, for
            // example buzzer time 4 with a maximum of 255.
            Assert.Equal(4, pockets.buzzerTime.OemValue);
            Assert.Equal(4, pockets.buzzerTime.RequestValue);
            Assert.Equal(255, pockets.buzzerTime.MaximumValue);
            Assert.Equal(1, pockets.buzzerTone.MinimumValue);
            Assert.Equal(65535, pockets.dragThreshold.MaximumValue);
            Assert.Equal(200, pockets.dragThreshold.OemValue);
            Assert.Equal(6, pockets.reportMode.RequestValue);
            Assert.Equal(100, pockets.rightClickKey.OemValue);

            DeviceState device = new DeviceState();
            device.buzzertime = 7;
            device.dragthreshold = 1000;
            device.mode = CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE;
            // A CURRENT state fills only the current values, so buzzer time keeps its OEM request
            // value of 4. The mouse mode is expected as 1.
            profile.StoreDeviceState(DeviceStateType.CURRENT, device);
            Assert.Equal(7, pockets.buzzerTime.CurrentValue);
            Assert.Equal(1000, pockets.dragThreshold.CurrentValue);
            Assert.Equal(1, pockets.reportMode.CurrentValue);
            Assert.Equal(4, pockets.buzzerTime.RequestValue);

            // INITIAL fills the default values and REQUEST fills the request values, both from the
            // same state.
            profile.StoreDeviceState(DeviceStateType.INITIAL, device);
            Assert.Equal(7, pockets.buzzerTime.DefaultValue);
            profile.StoreDeviceState(DeviceStateType.REQUEST, device);
            Assert.Equal(1000, pockets.dragThreshold.RequestValue);

            Assert.False(profile.IsIdentified);
            // The identity string is stored as is in tsIdentity, and storing it marks the profile
            // as identified.
            profile.StoreIdentity("2;305419896;1;2;3");
            Assert.True(profile.IsIdentified);
            Assert.Equal("2;305419896;1;2;3", pockets.tsIdentity);
        }

        [Fact]
        public void FieldsAreAskedOnceUntilResetAndAFreshGatheringAsksAll()
        {
            DeviceState state = new DeviceState();
            // Each field has its own request status: after Requested, that field can't be
            // requested again until Reset, and other fields are not affected.
            Assert.True(state.modelStatus.canRequest);
            state.modelStatus.Requested();
            Assert.False(state.modelStatus.canRequest);
            Assert.True(state.serialStatus.canRequest);
            state.modelStatus.Reset();
            Assert.True(state.modelStatus.canRequest);

            // Firmware counts as valid only once both major and minor are set.
            state.fwmajor = 1;
            Assert.False(state.fwvalid);
            state.fwminor = 2;
            Assert.True(state.fwvalid);

            state.model = 2; state.serial = 3; state.hwCapability = 4; state.mode = CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE;
            state.calibration = 0; state.calibrationkey = 4; state.calibrationstroke = 3; state.buzzertime = 4; state.buzzertone = 40;
            state.doubleclick = 20; state.rightclickdelay = 100;
            // allvalid needs every field. With all set except dragthreshold it is still false, and
            // setting dragthreshold makes it true.
            Assert.False(state.allvalid);
            state.dragthreshold = 200;
            Assert.True(state.allvalid);

            DeviceState copy = new DeviceState();
            // CopyDeviceState carries both the values and their validity into a fresh state.
            copy.CopyDeviceState(state);
            Assert.True(copy.allvalid);
            Assert.Equal(200, copy.dragthreshold);

            state.buzzertoneStatus.Requested();
            state.dragthresholdStatus.Requested();
            // Clearing allvalid starts a fresh gathering: no field counts as valid and every
            // request status is reset, but the stored values are kept.
            state.allvalid = false;
            Assert.False(state.anyvalid);
            Assert.True(state.buzzertoneStatus.canRequest && state.dragthresholdStatus.canRequest);
            Assert.Equal(200, state.dragthreshold);
        }
    }
}
