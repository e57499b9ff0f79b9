namespace TSSettingApp
{
	/// <summary>
	/// which recorded location of a calibration point to read
	/// </summary>
	public enum TouchDataType
	{
		Input,
		Output,
	}
}
