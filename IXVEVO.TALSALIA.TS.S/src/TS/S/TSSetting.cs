/*
 * Binds one entry of the TSSettings configuration section. Each property reads or writes one XML
 * attribute by name through the ConfigurationElement indexer, and every attribute is required, so
 * an entry that lacks any of them fails when the section loads.
 */
using System.Configuration;

namespace IXVEVO.TALSALIA.TS.S
{
	/// <summary>
	/// One OEM settings entry; its id is the product id of the device it is for.
	/// </summary>
	public class TSSetting : ConfigurationElement
	{
		/// <summary>
		/// Id is the element's key, so lookups in the collection compare this value.
		/// </summary>
		[ConfigurationPropertyAttribute("id", IsRequired = true, IsKey = true)]
		public string Id
		{
			get { return (string)this["id"]; }
			set { this["id"] = value; }
		}

		/// <summary>
		/// Every value is kept as the raw attribute text. Nothing here parses or range-checks it,
		/// so a non-numeric value comes back unchanged and any conversion is left to whoever reads
		/// it.
		/// </summary>
		[ConfigurationPropertyAttribute("buzzer_time", IsRequired = true)]
		public string BuzzerTime
		{
			get { return (string)this["buzzer_time"]; }
			set { this["buzzer_time"] = value; }
		}

		[ConfigurationPropertyAttribute("buzzer_tone", IsRequired = true)]
		public string BuzzerTone
		{
			get { return (string)this["buzzer_tone"]; }
			set { this["buzzer_tone"] = value; }
		}

		[ConfigurationPropertyAttribute("calibration", IsRequired = true)]
		public string Calibration
		{
			get { return (string)this["calibration"]; }
			set { this["calibration"] = value; }
		}

		[ConfigurationPropertyAttribute("calibration_key", IsRequired = true)]
		public string CalibrationKey
		{
			get { return (string)this["calibration_key"]; }
			set { this["calibration_key"] = value; }
		}

		[ConfigurationPropertyAttribute("calibration_stroke", IsRequired = true)]
		public string CalibrationStroke
		{
			get { return (string)this["calibration_stroke"]; }
			set { this["calibration_stroke"] = value; }
		}

		[ConfigurationPropertyAttribute("double_click", IsRequired = true)]
		public string DoubleClick
		{
			get { return (string)this["double_click"]; }
			set { this["double_click"] = value; }
		}

		[ConfigurationPropertyAttribute("drag", IsRequired = true)]
		public string Drag
		{
			get { return (string)this["drag"]; }
			set { this["drag"] = value; }
		}

		[ConfigurationPropertyAttribute("mode", IsRequired = true)]
		public string Mode
		{
			get { return (string)this["mode"]; }
			set { this["mode"] = value; }
		}

		[ConfigurationPropertyAttribute("right_click", IsRequired = true)]
		public string RightClick
		{
			get { return (string)this["right_click"]; }
			set { this["right_click"] = value; }
		}
	}
}
