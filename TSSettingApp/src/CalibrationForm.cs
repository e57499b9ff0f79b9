/*
 * A maximized, topmost calibration screen that draws a tap image and leaves its placement and
 * touch checks to the presenter. On load it fixes four points, asks the presenter for the first
 * image position and reports STARTED. A valid mouse-down starts BeepTimer and keeps the location.
 * The tick beeps and hands the touch over, then either moves the image or, after the last point,
 * asks a yes/no question, reports the answer as the status and closes. Close reports CANCELLED.
 */
namespace TSSettingApp
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using System.Drawing;

	public  class CalibrationForm : Form
	{
		#region Private member
		private TSSettingPresenter _presenter;
		private readonly Bitmap _tapImg = new Bitmap(Properties.Resources.touch2);
		private Point _tapImgLocation = new Point();
		/// <summary>
		/// Static, so every instance shares it; it carries the touch from mouse-down to the timer
		/// tick.
		/// </summary>
		private static Point _userTouch;
		private System.Windows.Forms.Label CalibrationModeLabel;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Timer BeepTimer;
		private System.Windows.Forms.TextBox CalibrationMsgTB;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Public method
		public CalibrationForm(TSSettingPresenter presenter)
		{
			InitializeComponent();
			_presenter = presenter;
			Show();
		}
		#endregion

		#region Private method
		private void GetNumberOfCalPoint()
		{
			_presenter.NumberOfPoints = 4;
		}

		private void FormClosedEvent(object sender, FormClosedEventArgs e)
		{

		}

		private void Close_Click(object sender, EventArgs e)
		{
			_presenter.CalibrationStatusChange(CalibrationStatus.CANCELLED);
			Close();
		}

		private void CalibrationForm_Load(Object sender, EventArgs e)
		{
			GetNumberOfCalPoint();
			System.Drawing.Size imgSize = Properties.Resources.touch2.Size;
			_tapImgLocation = _presenter.SetInitialTouchInfo(new Size(this.Width, this.Height), imgSize);
			_presenter.CalibrationStatusChange(CalibrationStatus.STARTED);
		}

		private void DisplayCalibrationDoneMsg()
		{
			MessageBox.Show(MessageBoxStrings.strCalibrationDoneMsg,
				MessageBoxStrings.strCalibrationMsgBoxTitle, MessageBoxButtons.OKCancel,
				MessageBoxIcon.Asterisk);
		}

		//Timer tick event
		private void BeepTimer_Tick(object sender, EventArgs e)
		{
			System.Media.SystemSounds.Exclamation.Play();
			BeepTimer.Stop();
			_presenter.SetCalibrationInputs(_userTouch);
			if (_presenter.Count == _presenter.NumberOfPoints)
			{
				DialogResult opResult = MessageBox.Show(MessageBoxStrings.strCalibrationDoneMsg,
					MessageBoxStrings.strCalibrationMsgBoxTitle, MessageBoxButtons.YesNo,
					MessageBoxIcon.Asterisk);
				// DialogResult is cast straight to CalibrationStatus, so Yes and No reach the
				// presenter as whichever CalibrationStatus members share their numeric values.
				_presenter.CalibrationStatusChange((CalibrationStatus)opResult);
				Close();
			}
			else
			{
				_tapImgLocation = _presenter.GetNewLocation(_tapImgLocation);
			}
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			//figure out which number of point they are in & display a beep sound.
			if (_presenter.Count < _presenter.NumberOfPoints)
			{
				if (_presenter.IsTouchValid(e.Location))
				{
					// Both calls run on the UI thread, so the tick cannot run before _userTouch is
					// stored.
					BeepTimer.Start();
					_userTouch = e.Location;
				}
				else if (_presenter.IsTouchNotValid(e.Location))
				{
					MessageBox.Show(MessageBoxStrings.strWrongTouchMsg,
					MessageBoxStrings.strCalibrationMsgBoxTitle, MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A drawing error is shown in a message box rather than thrown out of the paint
			// handler.
			try
			{
				if (_tapImg != null)
				{
					e.Graphics.DrawImage(_tapImg, _tapImgLocation);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			base.OnPaint(e);
		}

		private void CalibrationModeLabel_Click(object sender, EventArgs e)
		{

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				_tapImg.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationForm));
			this.CalibrationModeLabel = new System.Windows.Forms.Label();
			this.CloseButton = new System.Windows.Forms.Button();
			this.BeepTimer = new System.Windows.Forms.Timer(this.components);
			this.CalibrationMsgTB = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// CalibrationModeLabel
			// 
			this.CalibrationModeLabel.AccessibleDescription = null;
			this.CalibrationModeLabel.AccessibleName = null;
			resources.ApplyResources(this.CalibrationModeLabel, "CalibrationModeLabel");
			this.CalibrationModeLabel.Name = "CalibrationModeLabel";
			this.CalibrationModeLabel.Click += new System.EventHandler(this.CalibrationModeLabel_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.AccessibleDescription = null;
			this.CloseButton.AccessibleName = null;
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.BackgroundImage = null;
			this.CloseButton.Font = null;
			this.CloseButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += new System.EventHandler(this.Close_Click);
			// 
			// BeepTimer
			// 
			this.BeepTimer.Tick += new System.EventHandler(this.BeepTimer_Tick);
			// 
			// CalibrationMsgTB
			// 
			this.CalibrationMsgTB.AccessibleDescription = null;
			this.CalibrationMsgTB.AccessibleName = null;
			resources.ApplyResources(this.CalibrationMsgTB, "CalibrationMsgTB");
			this.CalibrationMsgTB.BackColor = System.Drawing.Color.Black;
			this.CalibrationMsgTB.BackgroundImage = null;
			this.CalibrationMsgTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.CalibrationMsgTB.ForeColor = System.Drawing.Color.White;
			this.CalibrationMsgTB.Name = "CalibrationMsgTB";
			this.CalibrationMsgTB.ReadOnly = true;
			this.CalibrationMsgTB.TabStop = false;
			// 
			// CalibrationForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.CalibrationMsgTB);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.CalibrationModeLabel);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Font = null;
			this.ForeColor = System.Drawing.SystemColors.Info;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalibrationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.CalibrationForm_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormClosedEvent);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
