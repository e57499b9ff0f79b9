namespace TSSettingApp
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// Strongly typed access to the message box and button strings in MessageBoxStrings.resx,
	/// looked up in the current UI culture.
	/// </summary>
	internal static class MessageBoxStrings
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TSSettingApp.MessageBoxStrings", typeof(MessageBoxStrings).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		private static string Get(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}

		internal static string strCalibrationDoneMsg { get { return Get("strCalibrationDoneMsg"); } }
		internal static string strCalibrationMsg { get { return Get("strCalibrationMsg"); } }
		internal static string strCalibrationMsgBoxTitle { get { return Get("strCalibrationMsgBoxTitle"); } }
		internal static string strDisableMsgBoxTitle { get { return Get("strDisableMsgBoxTitle"); } }
		internal static string strDisableTouchScreenMsg { get { return Get("strDisableTouchScreenMsg"); } }
		internal static string strRetoreDefaultMsg { get { return Get("strRetoreDefaultMsg"); } }
		internal static string strRetoreDefaultMsgBoxTitle { get { return Get("strRetoreDefaultMsgBoxTitle"); } }
		internal static string strSaveButtonMsg { get { return Get("strSaveButtonMsg"); } }
		internal static string strSaveButtonMsgBoxTitle { get { return Get("strSaveButtonMsgBoxTitle"); } }
		internal static string strTestButton { get { return Get("strTestButton"); } }
		internal static string strTestButtonContextMenu { get { return Get("strTestButtonContextMenu"); } }
		internal static string strVersion { get { return Get("strVersion"); } }
		internal static string strWrongTouchMsg { get { return Get("strWrongTouchMsg"); } }
	}
}
