using System.Configuration;

namespace IXVEVO.TALSALIA.TS.S
{
	/// <summary>
	/// The TSDevices section: the touch controllers the service looks for, in priority order.
	/// </summary>
	public class TSDevices : ConfigurationSection
	{
		[ConfigurationProperty("", IsDefaultCollection = true)]
		public TSDeviceCollection Devices
		{
			get { return (TSDeviceCollection)base[""]; }
		}
	}

	/// <summary>
	/// The TSSettings section: the OEM settings, one entry per product id.
	/// </summary>
	public class TSSettings : ConfigurationSection
	{
		[ConfigurationProperty("", IsDefaultCollection = true)]
		public TSSettingCollection Settings
		{
			get { return (TSSettingCollection)base[""]; }
		}
	}
}
