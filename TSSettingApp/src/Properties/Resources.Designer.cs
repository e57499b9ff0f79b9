namespace TSSettingApp.Properties
{
	using System.Drawing;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// Strongly typed access to the images in Resources.resx.
	/// </summary>
	internal static class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TSSettingApp.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		private static Bitmap Get(string name)
		{
			return (Bitmap)ResourceManager.GetObject(name, Culture);
		}

		internal static Bitmap folder_closed { get { return Get("folder_closed"); } }
		internal static Bitmap folder_open { get { return Get("folder_open"); } }
		internal static Bitmap speaker_shadow_light { get { return Get("speaker_shadow_light"); } }
		internal static Bitmap touch2 { get { return Get("touch2"); } }
	}
}
