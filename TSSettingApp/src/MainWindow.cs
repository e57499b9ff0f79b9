/*
 * A Windows Forms window that shows and edits touch-screen, buzzer and double-tap settings and
 * acts as the view for a TSSettingPresenter. The constructor builds the controls, adds two
 * TestButton controls, lines up the device-information fields and keeps a copy of the command-line
 * arguments. On Load the window creates the presenter and passes itself in. The presenter pushes
 * device values back through Update, which moves onto the UI thread and sets trackbars, radio
 * buttons and which groups are enabled. User actions (radio clicks, trackbar releases, buttons)
 * send values to the presenter, and closing the form calls its Closing method.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using TSSettingApp.Properties;
using USR = IXVEVO.TALSALIA.TS.USR;

namespace TSSettingApp
{
	public class MainWindow : Form, ITSSettingView
	{
		#region Windows Designer Generated Code

		public MainWindow(string[] commands)
		{
			// The layout steps below must run after InitializeComponent and the test-button setup,
			// because they read sizes and locations set there.
			InitializeComponent();
			InitializeMouseTestButton();
			InitializeBuzzerTestButton();

			// Puts each label one third of the group's width to the right of the previous one:
			// with a width of 600 and the firmware label at X 10, the model label lands at 210 and
			// the serial label at 410.
			ModelNumberLabel.Location = new System.Drawing.Point(TSInformationGB.Size.Width / 3 + FirmwareVersionLabel.Location.X, ModelNumberLabel.Location.Y);
			SerialNumberLabel.Location = new System.Drawing.Point(TSInformationGB.Size.Width / 3 + ModelNumberLabel.Location.X, SerialNumberLabel.Location.Y);
			// Each read-only text box is moved to the X of its label so that value and caption
			// line up.
			FirmwareVersionTB.Location = new System.Drawing.Point(FirmwareVersionLabel.Location.X, FirmwareVersionTB.Location.Y);
			ModelNumberTB.Location = new System.Drawing.Point(ModelNumberLabel.Location.X, ModelNumberTB.Location.Y);
			SerialNumberTB.Location = new System.Drawing.Point(SerialNumberLabel.Location.X, SerialNumberTB.Location.Y);
			AppVersion.Text = MessageBoxStrings.strVersion + ": " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
			// The arguments are copied only when there is at least one; otherwise _commandLines
			// stays null, which CalibrateButton_Click checks before reading element 0.
			if (commands != null && commands.Length > 0)
			{
				_commandLines = new string[commands.Length];
                commands.CopyTo(_commandLines, 0);
			}
			// The sound text is narrowed to end 10 pixels left of the buzzer test button, which
			// InitializeBuzzerTestButton placed at the page's right edge.
			TSSoundText.Size = new System.Drawing.Size(_buzzerTestButton.Location.X - 10, TSSoundText.Size.Height);
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Trackbar ranges set here are tone 0 to 20, duration 1 to 21, and 0 to 20 for the three
		/// mouse settings; GetTrackBarUnitNumber and Update depend on these bounds.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWindow));
			TSTabControl = new TabControl();
			TouchScreenPage = new TabPage();
			BuzzerSoundGB = new GroupBox();
			TouchScreenSoundTB = new TextBox();
			BuzzerDisableRB = new RadioButton();
			BuzzerEnableRB = new RadioButton();
			TouchScreenGB = new GroupBox();
			TouchScreenTB = new TextBox();
			DisableTSRB = new RadioButton();
			EnableTSRB = new RadioButton();
			BuzzerPage = new TabPage();
			TSSoundText = new TextBox();
			BuzzerFrequencyGB = new GroupBox();
			ToneTB = new TextBox();
			ToneLowLabel = new Label();
			ToneHighLabel = new Label();
			BuzzerToneTB = new TrackBar();
			BuzzerDurationGB = new GroupBox();
			DurationTB = new TextBox();
			DurationLongLabel = new Label();
			DurationShortLabel = new Label();
			BuzzerDurationTB = new TrackBar();
			DevicePage = new TabPage();
			AppVersion = new Label();
			DefaultGB = new GroupBox();
			RestoreTB = new TextBox();
			RestoreDefaultButton = new Button();
			CalibrationGB = new GroupBox();
			CalibrationTB = new TextBox();
			CalibrateButton = new Button();
			TSInformationGB = new GroupBox();
			SerialNumberTB = new TextBox();
			SerialNumberLabel = new Label();
			ModelNumberTB = new TextBox();
			FirmwareVersionTB = new TextBox();
			ModelNumberLabel = new Label();
			FirmwareVersionLabel = new Label();
			MousePage = new TabPage();
			TSTapText = new TextBox();
			RightClickHoldTimeGB = new GroupBox();
			RightClickDelayTB = new TextBox();
			TimeLongLabel = new Label();
			TimeShortLabel = new Label();
			RightClickHoldTimeTB = new TrackBar();
			DoubleClickAreaGB = new GroupBox();
			DoubleTapAreaTB = new TextBox();
			AreaBigLabel = new Label();
			AreaSmallLabel = new Label();
			DoubleClickAreaTB = new TrackBar();
			DoubleClickSpeedGB = new GroupBox();
			DoubleTapSpeedTB = new TextBox();
			SpeedSlowLabel = new Label();
			SpeedFastLabel = new Label();
			DoubleClickSpeedTB = new TrackBar();
			SaveButton = new Button();
			CloseButton = new Button();
			button4 = new Button();
			groupBox5 = new GroupBox();
			textBox6 = new TextBox();
			label4 = new Label();
			textBox7 = new TextBox();
			textBox8 = new TextBox();
			label5 = new Label();
			label6 = new Label();
			HpLogo = new PictureBox();
			BlueBand = new PictureBox();
			TSTabControl.SuspendLayout();
			TouchScreenPage.SuspendLayout();
			BuzzerSoundGB.SuspendLayout();
			TouchScreenGB.SuspendLayout();
			BuzzerPage.SuspendLayout();
			BuzzerFrequencyGB.SuspendLayout();
			((ISupportInitialize)(BuzzerToneTB)).BeginInit();
			BuzzerDurationGB.SuspendLayout();
			((ISupportInitialize)(BuzzerDurationTB)).BeginInit();
			DevicePage.SuspendLayout();
			DefaultGB.SuspendLayout();
			CalibrationGB.SuspendLayout();
			TSInformationGB.SuspendLayout();
			MousePage.SuspendLayout();
			RightClickHoldTimeGB.SuspendLayout();
			((ISupportInitialize)(RightClickHoldTimeTB)).BeginInit();
			DoubleClickAreaGB.SuspendLayout();
			((ISupportInitialize)(DoubleClickAreaTB)).BeginInit();
			DoubleClickSpeedGB.SuspendLayout();
			((ISupportInitialize)(DoubleClickSpeedTB)).BeginInit();
			groupBox5.SuspendLayout();
			((ISupportInitialize)(HpLogo)).BeginInit();
			((ISupportInitialize)(BlueBand)).BeginInit();
			SuspendLayout();
			// 
			// TSTabControl
			// 
			TSTabControl.AccessibleDescription = null;
			TSTabControl.AccessibleName = null;
			resources.ApplyResources(TSTabControl, "TSTabControl");
			TSTabControl.BackgroundImage = null;
			TSTabControl.Controls.Add(TouchScreenPage);
			TSTabControl.Controls.Add(BuzzerPage);
			TSTabControl.Controls.Add(DevicePage);
			TSTabControl.Name = "TSTabControl";
			TSTabControl.SelectedIndex = 0;
			TSTabControl.TabStop = false;
			// 
			// TouchScreenPage
			// 
			TouchScreenPage.AccessibleDescription = null;
			TouchScreenPage.AccessibleName = null;
			resources.ApplyResources(TouchScreenPage, "TouchScreenPage");
			TouchScreenPage.BackColor = System.Drawing.Color.White;
			TouchScreenPage.BackgroundImage = null;
			TouchScreenPage.CausesValidation = false;
			TouchScreenPage.Controls.Add(BuzzerSoundGB);
			TouchScreenPage.Controls.Add(TouchScreenGB);
			TouchScreenPage.ForeColor = System.Drawing.Color.OliveDrab;
			TouchScreenPage.Name = "TouchScreenPage";
			// 
			// BuzzerSoundGB
			// 
			BuzzerSoundGB.AccessibleDescription = null;
			BuzzerSoundGB.AccessibleName = null;
			resources.ApplyResources(BuzzerSoundGB, "BuzzerSoundGB");
			BuzzerSoundGB.BackgroundImage = null;
			BuzzerSoundGB.Controls.Add(TouchScreenSoundTB);
			BuzzerSoundGB.Controls.Add(BuzzerDisableRB);
			BuzzerSoundGB.Controls.Add(BuzzerEnableRB);
			BuzzerSoundGB.ForeColor = System.Drawing.Color.DarkGreen;
			BuzzerSoundGB.Name = "BuzzerSoundGB";
			BuzzerSoundGB.TabStop = false;
			// 
			// TouchScreenSoundTB
			// 
			TouchScreenSoundTB.AccessibleDescription = null;
			TouchScreenSoundTB.AccessibleName = null;
			resources.ApplyResources(TouchScreenSoundTB, "TouchScreenSoundTB");
			TouchScreenSoundTB.BackColor = System.Drawing.Color.White;
			TouchScreenSoundTB.BackgroundImage = null;
			TouchScreenSoundTB.BorderStyle = BorderStyle.None;
			TouchScreenSoundTB.Name = "TouchScreenSoundTB";
			TouchScreenSoundTB.ReadOnly = true;
			TouchScreenSoundTB.TabStop = false;
			// 
			// BuzzerDisableRB
			// 
			BuzzerDisableRB.AccessibleDescription = null;
			BuzzerDisableRB.AccessibleName = null;
			resources.ApplyResources(BuzzerDisableRB, "BuzzerDisableRB");
			BuzzerDisableRB.BackgroundImage = null;
			BuzzerDisableRB.ForeColor = System.Drawing.Color.Black;
			BuzzerDisableRB.Name = "BuzzerDisableRB";
			BuzzerDisableRB.UseVisualStyleBackColor = true;
			BuzzerDisableRB.MouseClick += new MouseEventHandler(BuzzerDisableRB_MouseClick);
			// 
			// BuzzerEnableRB
			// 
			BuzzerEnableRB.AccessibleDescription = null;
			BuzzerEnableRB.AccessibleName = null;
			resources.ApplyResources(BuzzerEnableRB, "BuzzerEnableRB");
			BuzzerEnableRB.BackgroundImage = null;
			BuzzerEnableRB.Checked = true;
			BuzzerEnableRB.ForeColor = System.Drawing.Color.Black;
			BuzzerEnableRB.Name = "BuzzerEnableRB";
			BuzzerEnableRB.TabStop = true;
			BuzzerEnableRB.UseVisualStyleBackColor = true;
			BuzzerEnableRB.MouseClick += new MouseEventHandler(BuzzerEnableRB_MouseClick);
			// 
			// TouchScreenGB
			// 
			TouchScreenGB.AccessibleDescription = null;
			TouchScreenGB.AccessibleName = null;
			resources.ApplyResources(TouchScreenGB, "TouchScreenGB");
			TouchScreenGB.BackgroundImage = null;
			TouchScreenGB.Controls.Add(TouchScreenTB);
			TouchScreenGB.Controls.Add(DisableTSRB);
			TouchScreenGB.Controls.Add(EnableTSRB);
			TouchScreenGB.ForeColor = System.Drawing.Color.DarkGreen;
			TouchScreenGB.Name = "TouchScreenGB";
			TouchScreenGB.TabStop = false;
			// 
			// TouchScreenTB
			// 
			TouchScreenTB.AccessibleDescription = null;
			TouchScreenTB.AccessibleName = null;
			resources.ApplyResources(TouchScreenTB, "TouchScreenTB");
			TouchScreenTB.BackColor = System.Drawing.Color.White;
			TouchScreenTB.BackgroundImage = null;
			TouchScreenTB.BorderStyle = BorderStyle.None;
			TouchScreenTB.Name = "TouchScreenTB";
			TouchScreenTB.ReadOnly = true;
			TouchScreenTB.TabStop = false;
			// 
			// DisableTSRB
			// 
			DisableTSRB.AccessibleDescription = null;
			DisableTSRB.AccessibleName = null;
			resources.ApplyResources(DisableTSRB, "DisableTSRB");
			DisableTSRB.BackgroundImage = null;
			DisableTSRB.ForeColor = System.Drawing.Color.Black;
			DisableTSRB.Name = "DisableTSRB";
			DisableTSRB.UseVisualStyleBackColor = true;
			DisableTSRB.MouseClick += new MouseEventHandler(DisableTSRB_MouseClick);
			// 
			// EnableTSRB
			// 
			EnableTSRB.AccessibleDescription = null;
			EnableTSRB.AccessibleName = null;
			resources.ApplyResources(EnableTSRB, "EnableTSRB");
			EnableTSRB.BackgroundImage = null;
			EnableTSRB.Checked = true;
			EnableTSRB.ForeColor = System.Drawing.Color.Black;
			EnableTSRB.Name = "EnableTSRB";
			EnableTSRB.TabStop = true;
			EnableTSRB.UseVisualStyleBackColor = true;
			EnableTSRB.MouseClick += new MouseEventHandler(EnableTSRB_MouseClick);
			// 
			// BuzzerPage
			// 
			BuzzerPage.AccessibleDescription = null;
			BuzzerPage.AccessibleName = null;
			resources.ApplyResources(BuzzerPage, "BuzzerPage");
			BuzzerPage.BackColor = System.Drawing.Color.White;
			BuzzerPage.BackgroundImage = null;
			BuzzerPage.Controls.Add(TSSoundText);
			BuzzerPage.Controls.Add(BuzzerFrequencyGB);
			BuzzerPage.Controls.Add(BuzzerDurationGB);
			BuzzerPage.Font = null;
			BuzzerPage.Name = "BuzzerPage";
			// 
			// TSSoundText
			// 
			TSSoundText.AccessibleDescription = null;
			TSSoundText.AccessibleName = null;
			resources.ApplyResources(TSSoundText, "TSSoundText");
			TSSoundText.BackColor = System.Drawing.Color.White;
			TSSoundText.BackgroundImage = null;
			TSSoundText.BorderStyle = BorderStyle.None;
			TSSoundText.Name = "TSSoundText";
			TSSoundText.ReadOnly = true;
			TSSoundText.TabStop = false;
			// 
			// BuzzerFrequencyGB
			// 
			BuzzerFrequencyGB.AccessibleDescription = null;
			BuzzerFrequencyGB.AccessibleName = null;
			resources.ApplyResources(BuzzerFrequencyGB, "BuzzerFrequencyGB");
			BuzzerFrequencyGB.BackgroundImage = null;
			BuzzerFrequencyGB.Controls.Add(ToneTB);
			BuzzerFrequencyGB.Controls.Add(ToneLowLabel);
			BuzzerFrequencyGB.Controls.Add(ToneHighLabel);
			BuzzerFrequencyGB.Controls.Add(BuzzerToneTB);
			BuzzerFrequencyGB.ForeColor = System.Drawing.Color.DarkGreen;
			BuzzerFrequencyGB.Name = "BuzzerFrequencyGB";
			BuzzerFrequencyGB.TabStop = false;
			// 
			// ToneTB
			// 
			ToneTB.AccessibleDescription = null;
			ToneTB.AccessibleName = null;
			resources.ApplyResources(ToneTB, "ToneTB");
			ToneTB.BackColor = System.Drawing.Color.White;
			ToneTB.BackgroundImage = null;
			ToneTB.BorderStyle = BorderStyle.None;
			ToneTB.Name = "ToneTB";
			ToneTB.ReadOnly = true;
			ToneTB.TabStop = false;
			// 
			// ToneLowLabel
			// 
			ToneLowLabel.AccessibleDescription = null;
			ToneLowLabel.AccessibleName = null;
			resources.ApplyResources(ToneLowLabel, "ToneLowLabel");
			ToneLowLabel.ForeColor = System.Drawing.Color.Black;
			ToneLowLabel.Name = "ToneLowLabel";
			// 
			// ToneHighLabel
			// 
			ToneHighLabel.AccessibleDescription = null;
			ToneHighLabel.AccessibleName = null;
			resources.ApplyResources(ToneHighLabel, "ToneHighLabel");
			ToneHighLabel.ForeColor = System.Drawing.Color.Black;
			ToneHighLabel.Name = "ToneHighLabel";
			ToneHighLabel.Click += new EventHandler(ToneHighLabel_Click);
			// 
			// BuzzerToneTB
			// 
			BuzzerToneTB.AccessibleDescription = null;
			BuzzerToneTB.AccessibleName = null;
			resources.ApplyResources(BuzzerToneTB, "BuzzerToneTB");
			BuzzerToneTB.BackColor = System.Drawing.Color.White;
			BuzzerToneTB.BackgroundImage = null;
			BuzzerToneTB.Font = null;
			BuzzerToneTB.LargeChange = 1;
			BuzzerToneTB.Maximum = 20;
			BuzzerToneTB.Name = "BuzzerToneTB";
			BuzzerToneTB.TabStop = false;
			BuzzerToneTB.MouseUp += new MouseEventHandler(BuzzerToneTB_MouseUp);
			// 
			// BuzzerDurationGB
			// 
			BuzzerDurationGB.AccessibleDescription = null;
			BuzzerDurationGB.AccessibleName = null;
			resources.ApplyResources(BuzzerDurationGB, "BuzzerDurationGB");
			BuzzerDurationGB.BackgroundImage = null;
			BuzzerDurationGB.Controls.Add(DurationTB);
			BuzzerDurationGB.Controls.Add(DurationLongLabel);
			BuzzerDurationGB.Controls.Add(DurationShortLabel);
			BuzzerDurationGB.Controls.Add(BuzzerDurationTB);
			BuzzerDurationGB.ForeColor = System.Drawing.Color.DarkGreen;
			BuzzerDurationGB.Name = "BuzzerDurationGB";
			BuzzerDurationGB.TabStop = false;
			// 
			// DurationTB
			// 
			DurationTB.AccessibleDescription = null;
			DurationTB.AccessibleName = null;
			resources.ApplyResources(DurationTB, "DurationTB");
			DurationTB.BackColor = System.Drawing.Color.White;
			DurationTB.BackgroundImage = null;
			DurationTB.BorderStyle = BorderStyle.None;
			DurationTB.Name = "DurationTB";
			DurationTB.ReadOnly = true;
			DurationTB.TabStop = false;
			// 
			// DurationLongLabel
			// 
			DurationLongLabel.AccessibleDescription = null;
			DurationLongLabel.AccessibleName = null;
			resources.ApplyResources(DurationLongLabel, "DurationLongLabel");
			DurationLongLabel.ForeColor = System.Drawing.Color.Black;
			DurationLongLabel.Name = "DurationLongLabel";
			// 
			// DurationShortLabel
			// 
			DurationShortLabel.AccessibleDescription = null;
			DurationShortLabel.AccessibleName = null;
			resources.ApplyResources(DurationShortLabel, "DurationShortLabel");
			DurationShortLabel.ForeColor = System.Drawing.Color.Black;
			DurationShortLabel.Name = "DurationShortLabel";
			// 
			// BuzzerDurationTB
			// 
			BuzzerDurationTB.AccessibleDescription = null;
			BuzzerDurationTB.AccessibleName = null;
			resources.ApplyResources(BuzzerDurationTB, "BuzzerDurationTB");
			BuzzerDurationTB.BackColor = System.Drawing.Color.White;
			BuzzerDurationTB.BackgroundImage = null;
			BuzzerDurationTB.Font = null;
			BuzzerDurationTB.LargeChange = 1;
			BuzzerDurationTB.Maximum = 21;
			BuzzerDurationTB.Minimum = 1;
			BuzzerDurationTB.Name = "BuzzerDurationTB";
			BuzzerDurationTB.TabStop = false;
			BuzzerDurationTB.Value = 1;
			BuzzerDurationTB.MouseUp += new MouseEventHandler(BuzzerDurationTB_MouseUp);
			// 
			// DevicePage
			// 
			DevicePage.AccessibleDescription = null;
			DevicePage.AccessibleName = null;
			resources.ApplyResources(DevicePage, "DevicePage");
			DevicePage.BackColor = System.Drawing.Color.White;
			DevicePage.BackgroundImage = null;
			DevicePage.Controls.Add(AppVersion);
			DevicePage.Controls.Add(DefaultGB);
			DevicePage.Controls.Add(CalibrationGB);
			DevicePage.Controls.Add(TSInformationGB);
			DevicePage.Font = null;
			DevicePage.Name = "DevicePage";
			// 
			// AppVersion
			// 
			AppVersion.AccessibleDescription = null;
			AppVersion.AccessibleName = null;
			resources.ApplyResources(AppVersion, "AppVersion");
			AppVersion.ForeColor = System.Drawing.Color.Black;
			AppVersion.Name = "AppVersion";
			// 
			// DefaultGB
			// 
			DefaultGB.AccessibleDescription = null;
			DefaultGB.AccessibleName = null;
			resources.ApplyResources(DefaultGB, "DefaultGB");
			DefaultGB.BackgroundImage = null;
			DefaultGB.Controls.Add(RestoreTB);
			DefaultGB.Controls.Add(RestoreDefaultButton);
			DefaultGB.ForeColor = System.Drawing.Color.DarkGreen;
			DefaultGB.Name = "DefaultGB";
			DefaultGB.TabStop = false;
			// 
			// RestoreTB
			// 
			RestoreTB.AccessibleDescription = null;
			RestoreTB.AccessibleName = null;
			resources.ApplyResources(RestoreTB, "RestoreTB");
			RestoreTB.BackColor = System.Drawing.Color.White;
			RestoreTB.BackgroundImage = null;
			RestoreTB.BorderStyle = BorderStyle.None;
			RestoreTB.Name = "RestoreTB";
			RestoreTB.ReadOnly = true;
			RestoreTB.TabStop = false;
			// 
			// RestoreDefaultButton
			// 
			RestoreDefaultButton.AccessibleDescription = null;
			RestoreDefaultButton.AccessibleName = null;
			resources.ApplyResources(RestoreDefaultButton, "RestoreDefaultButton");
			RestoreDefaultButton.BackgroundImage = null;
			RestoreDefaultButton.ForeColor = System.Drawing.Color.Black;
			RestoreDefaultButton.Name = "RestoreDefaultButton";
			RestoreDefaultButton.TabStop = false;
			RestoreDefaultButton.UseVisualStyleBackColor = true;
			RestoreDefaultButton.Click += new EventHandler(RestoreDefaultButton_Click);
			// 
			// CalibrationGB
			// 
			CalibrationGB.AccessibleDescription = null;
			CalibrationGB.AccessibleName = null;
			resources.ApplyResources(CalibrationGB, "CalibrationGB");
			CalibrationGB.BackgroundImage = null;
			CalibrationGB.Controls.Add(CalibrationTB);
			CalibrationGB.Controls.Add(CalibrateButton);
			CalibrationGB.ForeColor = System.Drawing.Color.DarkGreen;
			CalibrationGB.Name = "CalibrationGB";
			CalibrationGB.TabStop = false;
			// 
			// CalibrationTB
			// 
			CalibrationTB.AccessibleDescription = null;
			CalibrationTB.AccessibleName = null;
			resources.ApplyResources(CalibrationTB, "CalibrationTB");
			CalibrationTB.BackColor = System.Drawing.Color.White;
			CalibrationTB.BackgroundImage = null;
			CalibrationTB.BorderStyle = BorderStyle.None;
			CalibrationTB.Name = "CalibrationTB";
			CalibrationTB.ReadOnly = true;
			CalibrationTB.TabStop = false;
			// 
			// CalibrateButton
			// 
			CalibrateButton.AccessibleDescription = null;
			CalibrateButton.AccessibleName = null;
			resources.ApplyResources(CalibrateButton, "CalibrateButton");
			CalibrateButton.BackgroundImage = null;
			CalibrateButton.ForeColor = System.Drawing.Color.Black;
			CalibrateButton.Name = "CalibrateButton";
			CalibrateButton.TabStop = false;
			CalibrateButton.UseVisualStyleBackColor = true;
			CalibrateButton.Click += new EventHandler(CalibrateButton_Click);
			// 
			// TSInformationGB
			// 
			TSInformationGB.AccessibleDescription = null;
			TSInformationGB.AccessibleName = null;
			resources.ApplyResources(TSInformationGB, "TSInformationGB");
			TSInformationGB.BackgroundImage = null;
			TSInformationGB.Controls.Add(SerialNumberTB);
			TSInformationGB.Controls.Add(SerialNumberLabel);
			TSInformationGB.Controls.Add(ModelNumberTB);
			TSInformationGB.Controls.Add(FirmwareVersionTB);
			TSInformationGB.Controls.Add(ModelNumberLabel);
			TSInformationGB.Controls.Add(FirmwareVersionLabel);
			TSInformationGB.ForeColor = System.Drawing.Color.DarkGreen;
			TSInformationGB.Name = "TSInformationGB";
			TSInformationGB.TabStop = false;
			// 
			// SerialNumberTB
			// 
			SerialNumberTB.AccessibleDescription = null;
			SerialNumberTB.AccessibleName = null;
			resources.ApplyResources(SerialNumberTB, "SerialNumberTB");
			SerialNumberTB.BackColor = System.Drawing.Color.White;
			SerialNumberTB.BackgroundImage = null;
			SerialNumberTB.BorderStyle = BorderStyle.None;
			SerialNumberTB.Name = "SerialNumberTB";
			SerialNumberTB.ReadOnly = true;
			SerialNumberTB.TabStop = false;
			// 
			// SerialNumberLabel
			// 
			SerialNumberLabel.AccessibleDescription = null;
			SerialNumberLabel.AccessibleName = null;
			resources.ApplyResources(SerialNumberLabel, "SerialNumberLabel");
			SerialNumberLabel.ForeColor = System.Drawing.Color.Black;
			SerialNumberLabel.Name = "SerialNumberLabel";
			// 
			// ModelNumberTB
			// 
			ModelNumberTB.AccessibleDescription = null;
			ModelNumberTB.AccessibleName = null;
			resources.ApplyResources(ModelNumberTB, "ModelNumberTB");
			ModelNumberTB.BackColor = System.Drawing.Color.White;
			ModelNumberTB.BackgroundImage = null;
			ModelNumberTB.BorderStyle = BorderStyle.None;
			ModelNumberTB.Name = "ModelNumberTB";
			ModelNumberTB.ReadOnly = true;
			ModelNumberTB.TabStop = false;
			// 
			// FirmwareVersionTB
			// 
			FirmwareVersionTB.AccessibleDescription = null;
			FirmwareVersionTB.AccessibleName = null;
			resources.ApplyResources(FirmwareVersionTB, "FirmwareVersionTB");
			FirmwareVersionTB.BackColor = System.Drawing.Color.White;
			FirmwareVersionTB.BackgroundImage = null;
			FirmwareVersionTB.BorderStyle = BorderStyle.None;
			FirmwareVersionTB.Name = "FirmwareVersionTB";
			FirmwareVersionTB.ReadOnly = true;
			FirmwareVersionTB.TabStop = false;
			// 
			// ModelNumberLabel
			// 
			ModelNumberLabel.AccessibleDescription = null;
			ModelNumberLabel.AccessibleName = null;
			resources.ApplyResources(ModelNumberLabel, "ModelNumberLabel");
			ModelNumberLabel.ForeColor = System.Drawing.Color.Black;
			ModelNumberLabel.Name = "ModelNumberLabel";
			// 
			// FirmwareVersionLabel
			// 
			FirmwareVersionLabel.AccessibleDescription = null;
			FirmwareVersionLabel.AccessibleName = null;
			resources.ApplyResources(FirmwareVersionLabel, "FirmwareVersionLabel");
			FirmwareVersionLabel.ForeColor = System.Drawing.Color.Black;
			FirmwareVersionLabel.Name = "FirmwareVersionLabel";
			// 
			// MousePage
			// 
			MousePage.AccessibleDescription = null;
			MousePage.AccessibleName = null;
			resources.ApplyResources(MousePage, "MousePage");
			MousePage.BackColor = System.Drawing.Color.White;
			MousePage.BackgroundImage = null;
			MousePage.Controls.Add(TSTapText);
			MousePage.Controls.Add(RightClickHoldTimeGB);
			MousePage.Controls.Add(DoubleClickAreaGB);
			MousePage.Controls.Add(DoubleClickSpeedGB);
			MousePage.Font = null;
			MousePage.Name = "MousePage";
			// 
			// TSTapText
			// 
			TSTapText.AccessibleDescription = null;
			TSTapText.AccessibleName = null;
			resources.ApplyResources(TSTapText, "TSTapText");
			TSTapText.BackColor = System.Drawing.Color.White;
			TSTapText.BackgroundImage = null;
			TSTapText.BorderStyle = BorderStyle.None;
			TSTapText.Name = "TSTapText";
			TSTapText.ReadOnly = true;
			TSTapText.TabStop = false;
			// 
			// RightClickHoldTimeGB
			// 
			RightClickHoldTimeGB.AccessibleDescription = null;
			RightClickHoldTimeGB.AccessibleName = null;
			resources.ApplyResources(RightClickHoldTimeGB, "RightClickHoldTimeGB");
			RightClickHoldTimeGB.BackgroundImage = null;
			RightClickHoldTimeGB.Controls.Add(RightClickDelayTB);
			RightClickHoldTimeGB.Controls.Add(TimeLongLabel);
			RightClickHoldTimeGB.Controls.Add(TimeShortLabel);
			RightClickHoldTimeGB.Controls.Add(RightClickHoldTimeTB);
			RightClickHoldTimeGB.ForeColor = System.Drawing.Color.DarkGreen;
			RightClickHoldTimeGB.Name = "RightClickHoldTimeGB";
			RightClickHoldTimeGB.TabStop = false;
			// 
			// RightClickDelayTB
			// 
			RightClickDelayTB.AccessibleDescription = null;
			RightClickDelayTB.AccessibleName = null;
			resources.ApplyResources(RightClickDelayTB, "RightClickDelayTB");
			RightClickDelayTB.BackColor = System.Drawing.Color.White;
			RightClickDelayTB.BackgroundImage = null;
			RightClickDelayTB.BorderStyle = BorderStyle.None;
			RightClickDelayTB.Name = "RightClickDelayTB";
			RightClickDelayTB.ReadOnly = true;
			RightClickDelayTB.TabStop = false;
			// 
			// TimeLongLabel
			// 
			TimeLongLabel.AccessibleDescription = null;
			TimeLongLabel.AccessibleName = null;
			resources.ApplyResources(TimeLongLabel, "TimeLongLabel");
			TimeLongLabel.ForeColor = System.Drawing.Color.Black;
			TimeLongLabel.Name = "TimeLongLabel";
			// 
			// TimeShortLabel
			// 
			TimeShortLabel.AccessibleDescription = null;
			TimeShortLabel.AccessibleName = null;
			resources.ApplyResources(TimeShortLabel, "TimeShortLabel");
			TimeShortLabel.ForeColor = System.Drawing.Color.Black;
			TimeShortLabel.Name = "TimeShortLabel";
			// 
			// RightClickHoldTimeTB
			// 
			RightClickHoldTimeTB.AccessibleDescription = null;
			RightClickHoldTimeTB.AccessibleName = null;
			resources.ApplyResources(RightClickHoldTimeTB, "RightClickHoldTimeTB");
			RightClickHoldTimeTB.BackColor = System.Drawing.Color.White;
			RightClickHoldTimeTB.BackgroundImage = null;
			RightClickHoldTimeTB.Font = null;
			RightClickHoldTimeTB.LargeChange = 1;
			RightClickHoldTimeTB.Maximum = 20;
			RightClickHoldTimeTB.Name = "RightClickHoldTimeTB";
			RightClickHoldTimeTB.TabStop = false;
			RightClickHoldTimeTB.MouseUp += new MouseEventHandler(RightClickHoldTimeTB_MouseUp);
			// 
			// DoubleClickAreaGB
			// 
			DoubleClickAreaGB.AccessibleDescription = null;
			DoubleClickAreaGB.AccessibleName = null;
			resources.ApplyResources(DoubleClickAreaGB, "DoubleClickAreaGB");
			DoubleClickAreaGB.BackgroundImage = null;
			DoubleClickAreaGB.Controls.Add(DoubleTapAreaTB);
			DoubleClickAreaGB.Controls.Add(AreaBigLabel);
			DoubleClickAreaGB.Controls.Add(AreaSmallLabel);
			DoubleClickAreaGB.Controls.Add(DoubleClickAreaTB);
			DoubleClickAreaGB.ForeColor = System.Drawing.Color.DarkGreen;
			DoubleClickAreaGB.Name = "DoubleClickAreaGB";
			DoubleClickAreaGB.TabStop = false;
			// 
			// DoubleTapAreaTB
			// 
			DoubleTapAreaTB.AccessibleDescription = null;
			DoubleTapAreaTB.AccessibleName = null;
			resources.ApplyResources(DoubleTapAreaTB, "DoubleTapAreaTB");
			DoubleTapAreaTB.BackColor = System.Drawing.Color.White;
			DoubleTapAreaTB.BackgroundImage = null;
			DoubleTapAreaTB.BorderStyle = BorderStyle.None;
			DoubleTapAreaTB.Name = "DoubleTapAreaTB";
			DoubleTapAreaTB.ReadOnly = true;
			DoubleTapAreaTB.TabStop = false;
			// 
			// AreaBigLabel
			// 
			AreaBigLabel.AccessibleDescription = null;
			AreaBigLabel.AccessibleName = null;
			resources.ApplyResources(AreaBigLabel, "AreaBigLabel");
			AreaBigLabel.ForeColor = System.Drawing.Color.Black;
			AreaBigLabel.Name = "AreaBigLabel";
			// 
			// AreaSmallLabel
			// 
			AreaSmallLabel.AccessibleDescription = null;
			AreaSmallLabel.AccessibleName = null;
			resources.ApplyResources(AreaSmallLabel, "AreaSmallLabel");
			AreaSmallLabel.ForeColor = System.Drawing.Color.Black;
			AreaSmallLabel.Name = "AreaSmallLabel";
			// 
			// DoubleClickAreaTB
			// 
			DoubleClickAreaTB.AccessibleDescription = null;
			DoubleClickAreaTB.AccessibleName = null;
			resources.ApplyResources(DoubleClickAreaTB, "DoubleClickAreaTB");
			DoubleClickAreaTB.BackColor = System.Drawing.Color.White;
			DoubleClickAreaTB.BackgroundImage = null;
			DoubleClickAreaTB.Font = null;
			DoubleClickAreaTB.LargeChange = 1;
			DoubleClickAreaTB.Maximum = 20;
			DoubleClickAreaTB.Name = "DoubleClickAreaTB";
			DoubleClickAreaTB.TabStop = false;
			DoubleClickAreaTB.Scroll += new EventHandler(DoubleClickAreaTB_Scroll);
			DoubleClickAreaTB.MouseUp += new MouseEventHandler(DoubleClickAreaTB_MouseUp);
			// 
			// DoubleClickSpeedGB
			// 
			DoubleClickSpeedGB.AccessibleDescription = null;
			DoubleClickSpeedGB.AccessibleName = null;
			resources.ApplyResources(DoubleClickSpeedGB, "DoubleClickSpeedGB");
			DoubleClickSpeedGB.BackgroundImage = null;
			DoubleClickSpeedGB.Controls.Add(DoubleTapSpeedTB);
			DoubleClickSpeedGB.Controls.Add(SpeedSlowLabel);
			DoubleClickSpeedGB.Controls.Add(SpeedFastLabel);
			DoubleClickSpeedGB.Controls.Add(DoubleClickSpeedTB);
			DoubleClickSpeedGB.ForeColor = System.Drawing.Color.DarkGreen;
			DoubleClickSpeedGB.Name = "DoubleClickSpeedGB";
			DoubleClickSpeedGB.TabStop = false;
			DoubleClickSpeedGB.Enter += new EventHandler(DoubleClickSpeedGB_Enter);
			// 
			// DoubleTapSpeedTB
			// 
			DoubleTapSpeedTB.AccessibleDescription = null;
			DoubleTapSpeedTB.AccessibleName = null;
			resources.ApplyResources(DoubleTapSpeedTB, "DoubleTapSpeedTB");
			DoubleTapSpeedTB.BackColor = System.Drawing.Color.White;
			DoubleTapSpeedTB.BackgroundImage = null;
			DoubleTapSpeedTB.BorderStyle = BorderStyle.None;
			DoubleTapSpeedTB.Name = "DoubleTapSpeedTB";
			DoubleTapSpeedTB.ReadOnly = true;
			DoubleTapSpeedTB.TabStop = false;
			// 
			// SpeedSlowLabel
			// 
			SpeedSlowLabel.AccessibleDescription = null;
			SpeedSlowLabel.AccessibleName = null;
			resources.ApplyResources(SpeedSlowLabel, "SpeedSlowLabel");
			SpeedSlowLabel.ForeColor = System.Drawing.Color.Black;
			SpeedSlowLabel.Name = "SpeedSlowLabel";
			// 
			// SpeedFastLabel
			// 
			SpeedFastLabel.AccessibleDescription = null;
			SpeedFastLabel.AccessibleName = null;
			resources.ApplyResources(SpeedFastLabel, "SpeedFastLabel");
			SpeedFastLabel.ForeColor = System.Drawing.Color.Black;
			SpeedFastLabel.Name = "SpeedFastLabel";
			// 
			// DoubleClickSpeedTB
			// 
			DoubleClickSpeedTB.AccessibleDescription = null;
			DoubleClickSpeedTB.AccessibleName = null;
			resources.ApplyResources(DoubleClickSpeedTB, "DoubleClickSpeedTB");
			DoubleClickSpeedTB.BackColor = System.Drawing.Color.White;
			DoubleClickSpeedTB.BackgroundImage = null;
			DoubleClickSpeedTB.Font = null;
			DoubleClickSpeedTB.LargeChange = 1;
			DoubleClickSpeedTB.Maximum = 20;
			DoubleClickSpeedTB.Name = "DoubleClickSpeedTB";
			DoubleClickSpeedTB.TabStop = false;
			DoubleClickSpeedTB.MouseUp += new MouseEventHandler(DoubleClickSpeedTB_MouseUp);
			// 
			// SaveButton
			// 
			SaveButton.AccessibleDescription = null;
			SaveButton.AccessibleName = null;
			resources.ApplyResources(SaveButton, "SaveButton");
			SaveButton.BackgroundImage = null;
			SaveButton.FlatAppearance.BorderColor = System.Drawing.Color.Beige;
			SaveButton.ForeColor = System.Drawing.Color.Black;
			SaveButton.Name = "SaveButton";
			SaveButton.TabStop = false;
			SaveButton.UseVisualStyleBackColor = true;
			SaveButton.MouseClick += new MouseEventHandler(SaveButton_MouseClick);
			// 
			// CloseButton
			// 
			CloseButton.AccessibleDescription = null;
			CloseButton.AccessibleName = null;
			resources.ApplyResources(CloseButton, "CloseButton");
			CloseButton.BackgroundImage = null;
			CloseButton.ForeColor = System.Drawing.Color.Black;
			CloseButton.Name = "CloseButton";
			CloseButton.TabStop = false;
			CloseButton.UseVisualStyleBackColor = true;
			CloseButton.Click += new EventHandler(CloseButton_Click);
			// 
			// button4
			// 
			button4.AccessibleDescription = null;
			button4.AccessibleName = null;
			resources.ApplyResources(button4, "button4");
			button4.BackgroundImage = null;
			button4.Font = null;
			button4.Name = "button4";
			button4.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			groupBox5.AccessibleDescription = null;
			groupBox5.AccessibleName = null;
			resources.ApplyResources(groupBox5, "groupBox5");
			groupBox5.BackgroundImage = null;
			groupBox5.Controls.Add(textBox6);
			groupBox5.Controls.Add(label4);
			groupBox5.Controls.Add(textBox7);
			groupBox5.Controls.Add(textBox8);
			groupBox5.Controls.Add(label5);
			groupBox5.Controls.Add(label6);
			groupBox5.Font = null;
			groupBox5.Name = "groupBox5";
			groupBox5.TabStop = false;
			// 
			// textBox6
			// 
			textBox6.AccessibleDescription = null;
			textBox6.AccessibleName = null;
			resources.ApplyResources(textBox6, "textBox6");
			textBox6.BackgroundImage = null;
			textBox6.Font = null;
			textBox6.Name = "textBox6";
			// 
			// label4
			// 
			label4.AccessibleDescription = null;
			label4.AccessibleName = null;
			resources.ApplyResources(label4, "label4");
			label4.Font = null;
			label4.Name = "label4";
			// 
			// textBox7
			// 
			textBox7.AccessibleDescription = null;
			textBox7.AccessibleName = null;
			resources.ApplyResources(textBox7, "textBox7");
			textBox7.BackgroundImage = null;
			textBox7.Font = null;
			textBox7.Name = "textBox7";
			// 
			// textBox8
			// 
			textBox8.AccessibleDescription = null;
			textBox8.AccessibleName = null;
			resources.ApplyResources(textBox8, "textBox8");
			textBox8.BackgroundImage = null;
			textBox8.Font = null;
			textBox8.Name = "textBox8";
			// 
			// label5
			// 
			label5.AccessibleDescription = null;
			label5.AccessibleName = null;
			resources.ApplyResources(label5, "label5");
			label5.Font = null;
			label5.Name = "label5";
			// 
			// label6
			// 
			label6.AccessibleDescription = null;
			label6.AccessibleName = null;
			resources.ApplyResources(label6, "label6");
			label6.Font = null;
			label6.Name = "label6";
			// 
			// HpLogo
			// 
			HpLogo.AccessibleDescription = null;
			HpLogo.AccessibleName = null;
			resources.ApplyResources(HpLogo, "HpLogo");
			HpLogo.BackColor = System.Drawing.Color.FromArgb(12, 23, 61);
			HpLogo.BackgroundImage = null;
			HpLogo.Font = null;
			HpLogo.ImageLocation = null;
			HpLogo.Name = "HpLogo";
			HpLogo.TabStop = false;
			// 
			// BlueBand
			// 
			BlueBand.AccessibleDescription = null;
			BlueBand.AccessibleName = null;
			resources.ApplyResources(BlueBand, "BlueBand");
			BlueBand.BackColor = System.Drawing.Color.FromArgb(12, 23, 61);
			BlueBand.BackgroundImage = null;
			BlueBand.Font = null;
			BlueBand.ImageLocation = null;
			BlueBand.Name = "BlueBand";
			BlueBand.TabStop = false;
			// 
			// MainWindow
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			AllowDrop = true;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.Color.FromArgb(236, 233, 216);
			BackgroundImage = null;
			Controls.Add(HpLogo);
			Controls.Add(BlueBand);
			Controls.Add(CloseButton);
			Controls.Add(SaveButton);
			Controls.Add(TSTabControl);
			ForeColor = System.Drawing.Color.OliveDrab;
			Icon = null;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MainWindow";
			Load += new EventHandler(MainWindow_Load);
			FormClosed += new FormClosedEventHandler(MainWindow_FormClosed);
			FormClosing += new FormClosingEventHandler(MainWindow_FormClosing);
			TSTabControl.ResumeLayout(false);
			TouchScreenPage.ResumeLayout(false);
			BuzzerSoundGB.ResumeLayout(false);
			BuzzerSoundGB.PerformLayout();
			TouchScreenGB.ResumeLayout(false);
			TouchScreenGB.PerformLayout();
			BuzzerPage.ResumeLayout(false);
			BuzzerPage.PerformLayout();
			BuzzerFrequencyGB.ResumeLayout(false);
			BuzzerFrequencyGB.PerformLayout();
			((ISupportInitialize)(BuzzerToneTB)).EndInit();
			BuzzerDurationGB.ResumeLayout(false);
			BuzzerDurationGB.PerformLayout();
			((ISupportInitialize)(BuzzerDurationTB)).EndInit();
			DevicePage.ResumeLayout(false);
			DefaultGB.ResumeLayout(false);
			DefaultGB.PerformLayout();
			CalibrationGB.ResumeLayout(false);
			CalibrationGB.PerformLayout();
			TSInformationGB.ResumeLayout(false);
			TSInformationGB.PerformLayout();
			MousePage.ResumeLayout(false);
			MousePage.PerformLayout();
			RightClickHoldTimeGB.ResumeLayout(false);
			RightClickHoldTimeGB.PerformLayout();
			((ISupportInitialize)(RightClickHoldTimeTB)).EndInit();
			DoubleClickAreaGB.ResumeLayout(false);
			DoubleClickAreaGB.PerformLayout();
			((ISupportInitialize)(DoubleClickAreaTB)).EndInit();
			DoubleClickSpeedGB.ResumeLayout(false);
			DoubleClickSpeedGB.PerformLayout();
			((ISupportInitialize)(DoubleClickSpeedTB)).EndInit();
			groupBox5.ResumeLayout(false);
			groupBox5.PerformLayout();
			((ISupportInitialize)(HpLogo)).EndInit();
			((ISupportInitialize)(BlueBand)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		#region InitializeBuzzerTestButton

		private void InitializeBuzzerTestButton()
		{
			// Any exception is swallowed so the window still opens without this button.
			try
			{
				_buzzerTestButton = new TestButton();
				// X is the page width minus the button width, so the button sits flush with the
				// right edge; Y is left as it was.
				_buzzerTestButton.Location = new System.Drawing.Point(BuzzerPage.Size.Width - _buzzerTestButton.Size.Width, _buzzerTestButton.Location.Y);
				_buzzerTestButton.Image = Resources.speaker_shadow_light;
				BuzzerPage.Controls.Add(_buzzerTestButton);
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region InitializeMouseTestButton

		void InitializeMouseTestButton()
		{
			try
			{
				_mouseTestButton = new TestButton();
				// Each double-click on the test button flips its picture between the closed and
				// open folder images.
				_mouseTestButton.DoubleClickEvent += new EventHandler(mouseTestButton_DoubleClick);
				_mouseTestButton.Image = Resources.folder_closed;
				MousePage.Controls.Add(_mouseTestButton);
			}
			catch (Exception)
			{
			}
		}

		private void mouseTestButton_DoubleClick(object sender, EventArgs e)
		{
			// folderClosed starts true, which matches the closed-folder image set when the button
			// is created.
			if (folderClosed)
			{
				_mouseTestButton.Image = Resources.folder_open;
				folderClosed = false;
			}
			else
			{
				_mouseTestButton.Image = Resources.folder_closed;
				folderClosed = true;
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Stays null unless something assigns it; Dispose checks for null before disposing it.
		/// </summary>
		private IContainer components = null;
		private TabControl TSTabControl;
		private TabPage TouchScreenPage;
		private TabPage BuzzerPage;
		private TabPage MousePage;
		private TabPage DevicePage;
		private GroupBox TouchScreenGB;
		private Button SaveButton;
		private Button CloseButton;
		private GroupBox BuzzerSoundGB;
		private GroupBox BuzzerDurationGB;
		private GroupBox BuzzerFrequencyGB;
		private TrackBar BuzzerToneTB;
		private TrackBar BuzzerDurationTB;
		private GroupBox RightClickHoldTimeGB;
		private TrackBar RightClickHoldTimeTB;
		private GroupBox DoubleClickAreaGB;
		private TrackBar DoubleClickAreaTB;
		private GroupBox DoubleClickSpeedGB;
		private TrackBar DoubleClickSpeedTB;
		private GroupBox TSInformationGB;
		private TextBox SerialNumberTB;
		private Label SerialNumberLabel;
		private TextBox ModelNumberTB;
		private TextBox FirmwareVersionTB;
		private Label ModelNumberLabel;
		private Label FirmwareVersionLabel;
		private Button button4;
		private GroupBox groupBox5;
		private TextBox textBox6;
		private Label label4;
		private TextBox textBox7;
		private TextBox textBox8;
		private Label label5;
		private Label label6;
		private RadioButton DisableTSRB;
		private RadioButton EnableTSRB;
		private RadioButton BuzzerDisableRB;
		private RadioButton BuzzerEnableRB;
		private Label ToneLowLabel;
		private Label ToneHighLabel;
		private Label DurationLongLabel;
		private Label DurationShortLabel;
		private Label SpeedFastLabel;
		private Label TimeShortLabel;
		private Label AreaSmallLabel;
		private GroupBox DefaultGB;
		private GroupBox CalibrationGB;
		private Button RestoreDefaultButton;
		private Button CalibrateButton;
		private TextBox TouchScreenTB;
		private TextBox TouchScreenSoundTB;
		private TextBox ToneTB;
		private TextBox DurationTB;
		private Label TimeLongLabel;
		private Label AreaBigLabel;
		private Label SpeedSlowLabel;
		private TextBox RightClickDelayTB;
		private TextBox DoubleTapAreaTB;
		private TextBox DoubleTapSpeedTB;
		private TextBox RestoreTB;
		private TextBox CalibrationTB;
		private TextBox TSTapText;
		private TextBox TSSoundText;
		private PictureBox HpLogo;
		private PictureBox BlueBand;
		private Label AppVersion;

		private TestButton _mouseTestButton;
		private TestButton _buzzerTestButton;
		private string[] _commandLines;
        private bool folderClosed = true;
		/// <summary>
		/// Static, so every MainWindow shares it; CloseButton_Click closes it if a calibration form
		/// was opened.
		/// </summary>
		private static CalibrationForm _calibrationForm = null;

		#endregion

		#region ITSSettingView Members

		/// <summary>
		/// Assigned in MainWindow_Load; the setter lets other code replace it.
		/// </summary>
		private TSSettingPresenter _presenter = null;
		public TSSettingPresenter Presenter
		{
			get
			{
				return _presenter;
			}
			set
			{
				_presenter = value;
			}
		}

		public string FwVersion
		{
			get
			{
				return FirmwareVersionTB.Text;
			}
			set
			{
				// The lock serializes only writers that lock on the same text box and does not
				// move the assignment onto the UI thread.
				lock (FirmwareVersionTB)
				{
					FirmwareVersionTB.Text = value;
				}
			}
		}

		public string TouchScreenModel
		{
			get
			{
				return ModelNumberTB.Text;
			}
			set
			{
				lock (ModelNumberTB)
				{
					ModelNumberTB.Text = value;
				}
			}
		}

		public string Serial
		{
			get
			{
				return SerialNumberTB.Text;
			}
			set
			{
				lock (SerialNumberTB)
				{
					SerialNumberTB.Text = value;
				}
			}
		}

		/// <summary>
		/// Compared against one fixed string at the end of every Update call.
		/// </summary>
		private string hardwareIdentity;
		public string HardwareIdentity
		{
			get
			{
				return hardwareIdentity;
			}
			set
			{
				hardwareIdentity = value;
			}
		}

		/// <summary>
		/// Returns the number of steps in the matching trackbar, Maximum minus Minimum: BUZZERTIME
		/// gives 21 - 1 = 20, the other four give 20 - 0 = 20. Any other id returns int.MinValue.
		/// </summary>
		public int GetTrackBarUnitNumber(int id)
		{
			int unit = int.MinValue;
			switch ((IXVEVO.TALSALIA.TS.USR.PKTID)id)
			{
				case USR.PKTID.BUZZERTIME:
					unit = BuzzerDurationTB.Maximum - BuzzerDurationTB.Minimum;
					break;
				case USR.PKTID.BUZZERTONE:
					unit = BuzzerToneTB.Maximum - BuzzerToneTB.Minimum;
					break;
				case USR.PKTID.DOUBLECLICK:
					unit = DoubleClickSpeedTB.Maximum - DoubleClickSpeedTB.Minimum;
					break;
				case USR.PKTID.DRAGTHRESHOLD:
					unit = DoubleClickAreaTB.Maximum - DoubleClickAreaTB.Minimum;
					break;
				case USR.PKTID.RIGHTCLICK:
					unit = RightClickHoldTimeTB.Maximum - RightClickHoldTimeTB.Minimum;
					break;
				default:
					break;
			}
			return unit;
		}

		public delegate void UpdateUI(int value, int id);

		public void Update(int value, int id)
		{
			// When called from another thread, the call is re-posted to the UI thread with
			// BeginInvoke and this call returns at once, so the change appears later.
			if(InvokeRequired)
			{
				object[] paraArr = { value, id };
				BeginInvoke(new UpdateUI(this.Update), paraArr);
				return;
			}
			switch ((IXVEVO.TALSALIA.TS.USR.PKTID)id)
			{
				case USR.PKTID.BUZZERTIME:
					// Zero means the buzzer is off. The trackbar is left alone because 0 is below
					// its Minimum of 1, and assigning an out-of-range Value throws.
					if (value == 0)
					{
						BuzzerDisableRB.Checked = true;
						BuzzerEnableRB.Checked = false;

						BuzzerDurationGB.Enabled = false;
						BuzzerFrequencyGB.Enabled = false;
					}
					else
					{
						BuzzerDurationTB.Value = value;
						BuzzerDisableRB.Checked = false;
						BuzzerEnableRB.Checked = true;

						BuzzerDurationGB.Enabled = true;
						BuzzerFrequencyGB.Enabled = true;
					}
					break;
				case USR.PKTID.BUZZERTONE:
					BuzzerToneTB.Value = value;
					// The raw tone value, with no scaling, becomes the buzzer test button's
					// DoubleClickTime.
					_buzzerTestButton.DoubleClickTime = value;
					break;
				case USR.PKTID.DOUBLECLICK:
					DoubleClickSpeedTB.Value = value;
					// The speed step is scaled by 12 for the mouse test button: step 20 gives 240.
					_mouseTestButton.DoubleClickTime = value*12;
					break;
				case USR.PKTID.DRAGTHRESHOLD:
					DoubleClickAreaTB.Value = value;
					break;
				case USR.PKTID.RIGHTCLICK:
					RightClickHoldTimeTB.Value = value;
					break;
				case USR.PKTID.CALIBRATION://calibration mode returned from device.
					break;
				case USR.PKTID.REPORTMODE:
					switch (value)
					{
						#region Disable
						case (int)USR.TSMODE.DISABLE:
							DisableTSRB.Checked = true;
							EnableTSRB.Checked = false;

							// After the radio update EnableTSRB.Checked is false, so every
							// settings group on the touch-screen and buzzer pages is disabled.
							DoubleClickSpeedGB.Enabled = EnableTSRB.Checked;
							DoubleClickAreaGB.Enabled = EnableTSRB.Checked;
							RightClickHoldTimeGB.Enabled = EnableTSRB.Checked;
							BuzzerSoundGB.Enabled = EnableTSRB.Checked;
							BuzzerDurationGB.Enabled = EnableTSRB.Checked;
							BuzzerFrequencyGB.Enabled = EnableTSRB.Checked;
							break;
						#endregion
						#region Enable
						// These four modes all count as enabled for this view.
						case (int)USR.TSMODE.ENABLE:
						case (int)USR.TSMODE.DEFAULT:
						case (int)USR.TSMODE.HYBRID:
						case (int)USR.TSMODE.LITE2_TAP:
							DisableTSRB.Checked = false;
							EnableTSRB.Checked = true;

							DoubleClickSpeedGB.Enabled = EnableTSRB.Checked;
							DoubleClickAreaGB.Enabled = EnableTSRB.Checked;
							RightClickHoldTimeGB.Enabled = EnableTSRB.Checked;
							BuzzerSoundGB.Enabled = EnableTSRB.Checked;
							// The duration and frequency groups are re-enabled only when the
							// buzzer is not switched off, so a buzzer-off state set by a
							// BUZZERTIME update survives a later mode update.
							if (!BuzzerDisableRB.Checked)
							{
							BuzzerDurationGB.Enabled = EnableTSRB.Checked;
							BuzzerFrequencyGB.Enabled = EnableTSRB.Checked;
							}
							break;
						#endregion
						default:
							break;
					}
					break;
				default:
					break;
			}
						 // Runs after every id, not just the buzzer ones, so for this identity the
						 // sound and duration groups end up disabled whatever was set above.
						 if(HardwareIdentity == "40455;179243520;3;0;0")
						 {
						BuzzerSoundGB.Enabled = false;
						BuzzerDurationGB.Enabled = false;
						 }
		}

		#endregion

		#region Event Handlers

		private void MainWindow_Load(object sender, EventArgs e)
		{
			try
			{
				BuzzerFrequencyGB.Hide();
        // The presenter is built after the frequency group is hidden. A failure here shows the
        // message and exits the application.
        _presenter = new TSSettingPresenter(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Application.Exit();
			}
		}

		private void DisableTSRB_MouseClick(object sender, MouseEventArgs e)
		{
			// MouseClick fires after the check state has already changed, so Checked here reflects
			// the user's new choice.
			if (DisableTSRB.Checked)
			{
				DialogResult rslt = MessageBox.Show(MessageBoxStrings.strDisableTouchScreenMsg, MessageBoxStrings.strDisableMsgBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (rslt == DialogResult.No)
				{
					// On No, the presenter gets 1 (DisableTSRB is still checked at this point),
					// and then the radio pair is set back to Enable checked.
					_presenter.TouchScreenMode = Convert.ToInt32(DisableTSRB.Checked);
					DisableTSRB.Checked = EnableTSRB.Checked;
					EnableTSRB.Checked = true;
				}
				else
				_presenter.TouchScreenMode = Convert.ToInt32(EnableTSRB.Checked);
			}
		}

		private void EnableTSRB_MouseClick(object sender, MouseEventArgs e)
		{
			// Sends 1 when Enable is checked and 0 otherwise.
			_presenter.TouchScreenMode = Convert.ToInt32(EnableTSRB.Checked);
		}

		private void BuzzerEnableRB_MouseClick(object sender, MouseEventArgs e)
		{
			_presenter.BuzzerMode = Convert.ToInt32(BuzzerEnableRB.Checked);
		}

		private void BuzzerDisableRB_MouseClick(object sender, MouseEventArgs e)
		{
			// Both buzzer radio handlers send the Enable button's state: 1 for enabled, 0 for
			// disabled.
			_presenter.BuzzerMode = Convert.ToInt32(BuzzerEnableRB.Checked);
		}
		private void RestoreDefaultButton_Click(object sender, EventArgs e)
		{
			DialogResult rslt = MessageBox.Show(MessageBoxStrings.strRetoreDefaultMsg, MessageBoxStrings.strRetoreDefaultMsgBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			// Declining the prompt leaves the device settings untouched.
			if (rslt == DialogResult.No)
			{				
				return;
			}
			_presenter.RestoreSettings();
		}

		private void SaveButton_MouseClick(object sender, MouseEventArgs e)
		{
			DialogResult rslt = MessageBox.Show(MessageBoxStrings.strSaveButtonMsg, MessageBoxStrings.strSaveButtonMsgBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (rslt == DialogResult.No)
				return;
			// Guards against a click that arrives before MainWindow_Load has created the
			// presenter.
			if (_presenter != null)
			{
				_presenter.SaveSettings();
			}
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				// Exceptions raised while processing any window message are swallowed here, so
				// they do not reach the message loop.
				base.WndProc(ref m);
			}
			catch (Exception)
			{
			}
		}

		private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void CalibrateButton_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(MessageBoxStrings.strCalibrationMsg, MessageBoxStrings.strCalibrationMsgBoxTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
			{
				// When the first argument is "/hardwarecal" in any letter case, a
				// calibration-start packet goes straight to the device. Otherwise a
				// CalibrationForm is opened and stored in the shared static field.
				if (_commandLines != null && _commandLines.Length > 0 && _commandLines[0].ToLowerInvariant() == "/hardwarecal")
				{
					_presenter.ChangeTouchScreenSettings(USR.PKTID.CALIBRATION, USR.CMN_DEFS.PACKET_DATA.CALIBRATION.COMMAND.PACKET_DATA_CALIB_START);
				}
				else
				{
					_calibrationForm = new CalibrationForm(_presenter);
				}
			}
		}

		private void MainWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (_presenter != null)
			{
				// Lets the presenter finish its work once the window is gone; skipped if Load
				// never created it.
				_presenter.Closing();
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			// An open calibration form is closed first so it does not outlive this window.
			if (_calibrationForm != null)
			{
				_calibrationForm.Close();
			}
			Close();
		}
		/// <summary>
		/// A public entry point that lets other code close the window.
		/// </summary>
		public void ClosingForm()
		{
			this.Close();
		}

		private void BuzzerDurationTB_MouseUp(object sender, MouseEventArgs e)
		{
			// Trackbar values are sent only on mouse release, so one drag produces a single device
			// change with the final value.
			_presenter.ChangeTouchScreenSettings(USR.PKTID.BUZZERTIME, BuzzerDurationTB.Value);
		}

		private void BuzzerToneTB_MouseUp(object sender, MouseEventArgs e)
		{
			_presenter.ChangeTouchScreenSettings(USR.PKTID.BUZZERTONE, BuzzerToneTB.Value);
		}

		private void DoubleClickSpeedTB_MouseUp(object sender, MouseEventArgs e)
		{
			_presenter.ChangeTouchScreenSettings(USR.PKTID.DOUBLECLICK, DoubleClickSpeedTB.Value);
		}

		private void DoubleClickAreaTB_MouseUp(object sender, MouseEventArgs e)
		{
			_presenter.ChangeTouchScreenSettings(USR.PKTID.DRAGTHRESHOLD, DoubleClickAreaTB.Value);
		}

		private void RightClickHoldTimeTB_MouseUp(object sender, MouseEventArgs e)
		{
			_presenter.ChangeTouchScreenSettings(USR.PKTID.RIGHTCLICK, RightClickHoldTimeTB.Value);
		}

		private void ToneHighLabel_Click(object sender, EventArgs e)
		{
		}

		private void DoubleClickSpeedGB_Enter(object sender, EventArgs e)
		{
		}
		private void DoubleClickAreaTB_Scroll(object sender, EventArgs e)
		{
		}
		#endregion
	}
}
