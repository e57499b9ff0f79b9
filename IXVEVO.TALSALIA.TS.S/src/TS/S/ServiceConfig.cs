/*
 * Reads two custom sections from the application configuration and turns their string attributes
 * into device state and device info arrays. GetTsSettings parses each settings entry into byte
 * fields, and GetTsDeviceInfo parses each device entry into ushort fields. Each call builds a new
 * array, stores it in a static field and returns it. A missing section gives an empty array, not
 * null. TSDevice maps the attributes of one device element.
 */
using System;
using System.Configuration;
using IXVEVO.TALSALIA.TS.USR;

namespace IXVEVO.TALSALIA.TS.S
{
	public static class ServiceConfig
	{
		public static IXVEVO.TALSALIA.TS.FRM.DeviceState[] GetTsSettings()
		{
            // The as cast also gives null when the section exists but has another type, so that
            // case takes the empty-array branch too.
            TSSettings tsSetting = ConfigurationManager.GetSection("TSSettings") as TSSettings;
			if (tsSetting == null)
			{
				_tsSettings = new IXVEVO.TALSALIA.TS.FRM.DeviceState[0];
			}
			else
			{
				_tsSettings = new IXVEVO.TALSALIA.TS.FRM.DeviceState[tsSetting.Settings.Count];
				for (int i = 0; i < tsSetting.Settings.Count; ++i )
				{
					_tsSettings[i] = new IXVEVO.TALSALIA.TS.FRM.DeviceState();
					// Byte.Parse throws on text that is not a number or lies outside 0 to 255 (for
					// example "300"), and nothing here catches it, so one bad entry ends the whole
					// call.
					_tsSettings[i].ID = Byte.Parse(tsSetting.Settings[i].Id);
					_tsSettings[i].buzzertime = Byte.Parse(tsSetting.Settings[i].BuzzerTime);
					_tsSettings[i].buzzertone = Byte.Parse(tsSetting.Settings[i].BuzzerTone);
					_tsSettings[i].calibration = Byte.Parse(tsSetting.Settings[i].Calibration);
					_tsSettings[i].calibrationkey = Byte.Parse(tsSetting.Settings[i].CalibrationKey);
					_tsSettings[i].calibrationstroke = Byte.Parse(tsSetting.Settings[i].CalibrationStroke);
					_tsSettings[i].doubleclick = Byte.Parse(tsSetting.Settings[i].DoubleClick);
					_tsSettings[i].dragthreshold = Byte.Parse(tsSetting.Settings[i].Drag);
					// The mode is parsed as a byte and then cast to the enum, and the cast accepts
					// any byte value, including one with no named member.
					_tsSettings[i].mode = (CMN_DEFS.PACKET_DATA.REPORT.MODE)Byte.Parse(tsSetting.Settings[i].Mode);
					_tsSettings[i].rightclickdelay = Byte.Parse(tsSetting.Settings[i].RightClick);
				}
			}
			return _tsSettings;
		}

		public static IXVEVO.TALSALIA.TS.FRM.DeviceInfo[] GetTsDeviceInfo()
		{
            TSDevices devicesSetting = ConfigurationManager.GetSection("TSDevices") as TSDevices;
			if (devicesSetting == null)
			{
				_devices = new IXVEVO.TALSALIA.TS.FRM.DeviceInfo[0];
			}
			else
			{
				_devices = new IXVEVO.TALSALIA.TS.FRM.DeviceInfo[devicesSetting.Devices.Count];
				for (int i = 0; i < devicesSetting.Devices.Count; ++i)
				{
					_devices[i] = new IXVEVO.TALSALIA.TS.FRM.DeviceInfo();
					// ushort.Parse uses default integer styles, so each attribute must be written
					// in decimal, from 0 to 65535.
					_devices[i].DeviceInput = ushort.Parse(devicesSetting.Devices[i].DeviceInput);
					_devices[i].DeviceMi = ushort.Parse(devicesSetting.Devices[i].DeviceMi);
					_devices[i].DeviceOutput = ushort.Parse(devicesSetting.Devices[i].DeviceOutput);
					_devices[i].DevicePage = ushort.Parse(devicesSetting.Devices[i].DevicePage);
					_devices[i].DeviceRev = ushort.Parse(devicesSetting.Devices[i].DeviceRev);
					_devices[i].DeviceUsage = ushort.Parse(devicesSetting.Devices[i].DeviceUsage);
					_devices[i].ProductId = ushort.Parse(devicesSetting.Devices[i].Pid);
					_devices[i].VendorId = ushort.Parse(devicesSetting.Devices[i].Vid);
					// The size is the bitwise OR of input and output, not their sum or maximum: 64
					// | 64 gives 64, but 64 | 32 gives 96.
					_devices[i].DevicePacketSize = (ushort)(_devices[i].DeviceInput | _devices[i].DeviceOutput);
				}
			}
			return _devices;
		}
		/// <summary>
		/// Hold only the most recent result; each Get call reassigns them, and callers keep any
		/// earlier array they were given.
		/// </summary>
		private static IXVEVO.TALSALIA.TS.FRM.DeviceState[] _tsSettings;
		private static IXVEVO.TALSALIA.TS.FRM.DeviceInfo[] _devices;
	}


	/// <summary>
	/// Every property reads and writes its XML attribute by name through the base indexer. All are
	/// marked required, so the configuration system rejects an element that lacks any one of them.
	/// </summary>
	public class TSDevice : ConfigurationElement
	{
		[ConfigurationPropertyAttribute("id", IsRequired = true, IsKey = true)]
		public string Id
		{
			get { return (string)this["id"]; }
			set { this["id"] = value; }
		}

		[ConfigurationPropertyAttribute("vid", IsRequired = true)]
		public string Vid
		{
			get { return (string)this["vid"]; }
			set { this["vid"] = value; }
		}
		[ConfigurationPropertyAttribute("pid", IsRequired = true)]
		public string Pid
		{
			get { return (string)this["pid"]; }
			set { this["pid"] = value; }
		}
		[ConfigurationPropertyAttribute("device_mi", IsRequired = true)]
		public string DeviceMi
		{
			get { return (string)this["device_mi"]; }
			set { this["device_mi"] = value; }
		}
		[ConfigurationPropertyAttribute("device_rev", IsRequired = true)]
		public string DeviceRev
		{
			get { return (string)this["device_rev"]; }
			set { this["device_rev"] = value; }
		}
		[ConfigurationPropertyAttribute("device_usage", IsRequired = true)]
		public string DeviceUsage
		{
			get { return (string)this["device_usage"]; }
			set { this["device_usage"] = value; }
		}
		[ConfigurationPropertyAttribute("device_page", IsRequired = true)]
		public string DevicePage
		{
			get { return (string)this["device_page"]; }
			set { this["device_page"] = value; }
		}
		[ConfigurationPropertyAttribute("device_input", IsRequired = true)]
		public string DeviceInput
		{
			get { return (string)this["device_input"]; }
			set { this["device_input"] = value; }
		}
		[ConfigurationPropertyAttribute("device_output", IsRequired = true)]
		public string DeviceOutput
		{
			get { return (string)this["device_output"]; }
			set { this["device_output"] = value; }
		}
		
	}
}
