using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Timers;

namespace IXVEVO.TALSALIA.TS.FRM
{
	class ProcMonitor
	{
		private System.Timers.Timer _timer;
		private double _interVal;
		private string _procName;

		private int consentProcId = 0;

		public double InterVal
		{
			set { _timer.Interval = value; } 
		}
		public string ProcName
		{
			get { return _procName; }
			set { _procName = value; }
		}

		private ProcMonitor ()
		{}

		public ProcMonitor ( string procName, double interval )
		{
			_procName = procName;
			_interVal = interval;
			_timer = new System.Timers.Timer(_interVal);
			_timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
		}

		public static int GetProcessIdByName( string name, uint sessionId )
		{   
			int id = 0;
			try
			{
				if ( !string.IsNullOrEmpty ( name ) )
				{
					Process[] procesx = Process.GetProcessesByName ( name );
					
					foreach ( Process p in procesx )
					{	
						if ( p.SessionId == sessionId )
						{
							id = p.Id;
							break;
						}
					}

					foreach ( Process p in procesx )
					{	
						p.Dispose();
					}
					Array.Clear ( procesx, 0, procesx.Length ); 
				}
			}
			catch ( Exception )
			{
			}

			return id;
		}

        #region Notify
        public delegate void ProcNotification ( bool bStatus, int procId );
		public event ProcNotification Notify;
        #endregion Notify

		private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Enabled = false;
			if ( !string.IsNullOrEmpty ( _procName ) )
			{
				int pid = GetProcessIdByName( _procName, NativeMethods.CurrentSessionId() );
				if ( pid != 0 )
				{	
					if ( Notify != null && consentProcId == 0 )
					{
						Notify( true, pid );

						consentProcId = pid;

						try
						{
							using ( Process p = Process.GetProcessById( pid ) )
							{
								p.EnableRaisingEvents = true;
								p.Exited += new EventHandler( proc_Exited );
							}
						}
						catch ( Exception )
						{
							Notify( false, pid );
						}
					}
				}
				else 
				{
					if ( consentProcId != 0 )
					{
						Notify( false, consentProcId );

						consentProcId = 0;
					}
				}
			}
			_timer.Enabled = true;
        }

		private void proc_Exited( object sender, EventArgs e )
		{
			consentProcId = 0;

			Process p = (Process) sender;
			if ( p != null )
			{	
				p.Exited -= new EventHandler( proc_Exited );
				p.Dispose ();
				
				if ( Notify != null )
				{	
					Notify( false, p.Id );
				}
			}
			if ( !_timer.Enabled )
			{
				_timer.Enabled = true;
			}
		}

		internal void Stop ()
		{
			_timer.Enabled = false;
		}

		internal void Start ()
		{
			_timer.Enabled = true;
		}

	}
}
