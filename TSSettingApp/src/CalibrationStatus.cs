namespace TSSettingApp
{
	/// <summary>
	/// The calibration screen's progress. The answer to its closing Yes/No question arrives cast from
	/// DialogResult, so COMPLETED and CANCELLED share Yes's and No's values.
	/// </summary>
	public enum CalibrationStatus
	{
		STARTED = 0,
		COMPLETED = (int)System.Windows.Forms.DialogResult.Yes,
		CANCELLED = (int)System.Windows.Forms.DialogResult.No,
	}
}
