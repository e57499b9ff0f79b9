/*
 * A Windows service that, on start, runs a FormService message loop on its own STA thread. It
 * forwards power and session events to that form with BeginInvoke, so RestoreToNormal runs on the
 * form's thread. Once the form reports that it has loaded, device info and settings from
 * ServiceConfig are posted to it, but only when at least one device exists. OnStop closes the form
 * synchronously, which ends Application.Run. Until the thread has built the form, _formService is
 * null, and any events that arrive before then are dropped.
 */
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

		/// <summary>
		/// Assigned on the form thread in Starting and read from service-control callbacks, each of
		/// which checks it for null first.
		/// </summary>
		private FormService _formService = null;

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
			// Without these flags the service control manager does not deliver session, power,
			// shutdown or stop requests to the overrides below.
			this.CanHandleSessionChangeEvent = true;
			this.CanHandlePowerEvent = true;
			this.CanShutdown = true;
			this.CanStop = true;
		}

		private delegate void RestoreToNormalDelegate( SPECIALEVENT eventId );

		public void OnRestoreToNormal( SPECIALEVENT eventId )
		{
			if ( _formService != null )
			{
				_formService.RestoreToNormal( eventId );
			}
		}

		protected override bool OnPowerEvent( PowerBroadcastStatus powerStatus )
		{
			// Only suspend and resume are forwarded; every status, handled or not, returns true.
			switch ( powerStatus )
			{
				case PowerBroadcastStatus.Suspend:
					{
						if ( _formService != null )
						{
							_formService.BeginInvoke( new RestoreToNormalDelegate( OnRestoreToNormal ), SPECIALEVENT.POWER_SUSPEND );
						}
					}
					break;

				case PowerBroadcastStatus.ResumeSuspend:
					{
						if ( _formService != null )
						{
							_formService.BeginInvoke( new RestoreToNormalDelegate( OnRestoreToNormal ), SPECIALEVENT.POWER_RESUME );
						}
					}
					break;
			}

			return true;
		}

		protected override void OnSessionChange( SessionChangeDescription changeDescription )
		{
			// Logon, console connect and unlock all map to SESSION_LOGON; logoff, lock and console
			// disconnect all map to SESSION_LOGOFF. Any other reason is ignored.
			switch ( changeDescription.Reason )
			{
				case SessionChangeReason.SessionLogon:
				case SessionChangeReason.ConsoleConnect:
				case SessionChangeReason.SessionUnlock:
                    if (_formService != null)
                    {
                        _formService.BeginInvoke(new RestoreToNormalDelegate(OnRestoreToNormal), SPECIALEVENT.SESSION_LOGON);
                    }
					break;

				case SessionChangeReason.SessionLogoff:
				case SessionChangeReason.SessionLock:
				case SessionChangeReason.ConsoleDisconnect:
					{
                        if (_formService != null)
                        {
                            _formService.BeginInvoke(new RestoreToNormalDelegate(OnRestoreToNormal), SPECIALEVENT.SESSION_LOGOFF);
                        }
					}
					break;
			}
		}

		private delegate void GetDeviceSettingsDelegate( DeviceInfo[] devices, DeviceState[] tsSettings );

		private void GetDeviceSettings( DeviceInfo[] devices, DeviceState[] tsSettings )
		{
			if ( _formService != null )
			{
				_formService.GetDeviceInfo( devices, tsSettings );
			}
		}

		protected override void OnStart(string[] args)
		{
            try
            {
                // Application.Run blocks until the form closes, so it runs on a separate thread
                // and lets OnStart return promptly.
                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(Starting));
                // [STAThread] holds only on an entry point; the form's thread is made STA here
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
			    thread.Start();
            }
            catch
            {
            }
		}

		protected override void OnStop()
		{
            try
            {
			    // Exceptions here are swallowed so that stopping the service always completes.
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
            
            _formService = new FormService ();
            _formService.FormIsLoadedEvent += new FormService.FormIsLoadedDelegate( _formService_FormIsLoadedEvent );
            // Blocks this thread until the form is closed.
            System.Windows.Forms.Application.Run( _formService );
        }

        private void _formService_FormIsLoadedEvent()
        {
            // Settings are read and posted only when at least one device is found.
            // GetDeviceSettings then runs on the form's thread.
            DeviceInfo[] devices = ServiceConfig.GetTsDeviceInfo ();
            if ( devices.Length > 0 )
            {
                DeviceState[] settings = ServiceConfig.GetTsSettings ();
                if ( _formService != null )
                {   
                    _formService.BeginInvoke( new GetDeviceSettingsDelegate( GetDeviceSettings ), devices, settings );
                }
            }
        }		

		private void Stopping()
		{
            if (_formService != null)
            {
                // Invoke, unlike BeginInvoke, waits until Close has run on the form's thread
                // before OnStop returns.
                _formService.Invoke(new System.Windows.Forms.MethodInvoker(_formService.Close));
            }
		}
	}
}
