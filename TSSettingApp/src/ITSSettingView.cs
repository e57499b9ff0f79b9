namespace TSSettingApp
{
	/// <summary>
	/// What the presenter shows through its view: the device's identity and the settings' positions.
	/// </summary>
	public interface ITSSettingView
	{
		string HardwareIdentity { get; set; }
		string TouchScreenModel { get; set; }
		string Serial { get; set; }
		string FwVersion { get; set; }

		/// <summary>
		/// the number of steps of the control that shows the setting with this packet id
		/// </summary>
		int GetTrackBarUnitNumber(int id);

		/// <summary>
		/// shows a setting's value on the control of its packet id
		/// </summary>
		void Update(int value, int id);
	}
}
