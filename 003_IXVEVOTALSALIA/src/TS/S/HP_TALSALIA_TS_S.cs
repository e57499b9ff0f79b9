using System;
using System.ServiceProcess;

using System.Windows.Forms;

using IXVEVO.TALSALIA.TS.SRV;
using IXVEVO.TALSALIA.TS.FRM;

namespace IXVEVO.TALSALIA.TS.S
{
	public class HP_TALSALIA_TS_S : System.ServiceProcess.ServiceBase
	{
		private System.ComponentModel.IContainer components;

		private FormSrvice _formSrvice = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.ServiceName = "IXVEVO.TALSALIA.TS.S";
		}

		public HP_TALSALIA_TS_S()
		{
			InitializeComponent();
			this.CanHandleSessionChangeEvent = true;
			this.CanHandlePowerEvent = true;
			this.CanShutdown = true;
			this.CanStop = true;
		}

		private delegate void RestoreToNormalDelegate( SPECIALEVENT eventId );

		public void OnRestoreToNormal( SPECIALEVENT eventId )
		{
			if ( _formSrvice != null )
			{
				_formSrvice.RestoreToNormal( eventId );
			}
		}

		protected override bool OnPowerEvent( PowerBroadcastStatus powerStatus )
		{
			switch ( powerStatus )
			{
				case PowerBroadcastStatus.Suspend:
					{
						if ( _formSrvice != null )
						{
							_formSrvice.BeginInvoke( new RestoreToNormalDelegate( OnRestoreToNormal ), SPECIALEVENT.POWER_SUSPEND );
						}
					}
					break;

				case PowerBroadcastStatus.ResumeSuspend:
					{
						if ( _formSrvice != null )
						{
							_formSrvice.BeginInvoke( new RestoreToNormalDelegate( OnRestoreToNormal ), SPECIALEVENT.POWER_RESUME );
						}
					}
					break;
			}

			return true;
		}

		protected override void OnSessionChange( SessionChangeDescription changeDescription )
		{
			switch ( changeDescription.Reason )
			{
				case SessionChangeReason.SessionLogon:
				case SessionChangeReason.ConsoleConnect:
				case SessionChangeReason.SessionUnlock:
                    if (_formSrvice != null)
                    {
                        _formSrvice.BeginInvoke(new RestoreToNormalDelegate(OnRestoreToNormal), SPECIALEVENT.SESSION_LOGON);
                    }
					break;

				case SessionChangeReason.SessionLogoff:
				case SessionChangeReason.SessionLock:
				case SessionChangeReason.ConsoleDisconnect:
					{
                        if (_formSrvice != null)
                        {
                            _formSrvice.BeginInvoke(new RestoreToNormalDelegate(OnRestoreToNormal), SPECIALEVENT.SESSION_LOGOFF);
                        }
					}
					break;
			}
		}

		private delegate void GetDeviceSettingsDelegate( DeviceInfo[] devices, DeviceState[] tsSettings );

		private void GetDeviceSettings( DeviceInfo[] devices, DeviceState[] tsSettings )
		{
			if ( _formSrvice != null )
			{
				_formSrvice.GetDeviceInfo( devices, tsSettings );
			}
		}

		protected override void OnStart(string[] args)
		{
            try
            {
                System.Threading.Thread p = new System.Threading.Thread(new System.Threading.ThreadStart(Starting));
                // [STAThread] holds only on an entry point; the form's thread is made STA here
                p.SetApartmentState(System.Threading.ApartmentState.STA);
			    p.Start();
            }
            catch
            {
            }
		}

		protected override void OnStop()
		{
            try
            {
			    Stopping();
            }
            catch
            {
            }
		}

        [System.STAThread]
        private void Starting()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false );
            
            _formSrvice = new FormSrvice ();
            _formSrvice.FormIsLoadedEvent += new FormSrvice.FormIsLoadedDelegate( _formSrvice_FormIsLoadedEvent );
            System.Windows.Forms.Application.Run( _formSrvice );
        }

        private void _formSrvice_FormIsLoadedEvent()
        {
            DeviceInfo[] dIx = ServiceConfig.GetTsDeviceInfo ();
            if ( dIx.Length > 0 )
            {
                DeviceState[] sIx = ServiceConfig.GetTsSettings ();
                if ( _formSrvice != null )
                {   
                    _formSrvice.BeginInvoke( new GetDeviceSettingsDelegate( GetDeviceSettings ), dIx, sIx );
                }
            }
        }		

		private void Stopping()
		{
            if (_formSrvice != null)
            {
                _formSrvice.Invoke(new System.Windows.Forms.MethodInvoker(_formSrvice.Close));
            }
		}
	}
}
