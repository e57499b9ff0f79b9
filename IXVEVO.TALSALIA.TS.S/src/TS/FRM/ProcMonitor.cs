/*
 * Polls on a timer for a process with a given name in the current session, and raises Notify(true,
 * pid) once when the process first appears. It raises Notify(false, pid) when that process exits
 * or is no longer found. consentProcId holds the pid being watched, with 0 meaning none, and it
 * keeps later ticks from reporting the same process again. The timer is created disabled, so
 * nothing happens until Start is called. Each tick switches the timer off while it scans, then
 * sets it back to match _running.
 */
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

		/// <summary>
		/// Pid already reported as present, or 0 when none is being watched.
		/// </summary>
		private int consentProcId = 0;
		// false between Stop and Start, so neither a running tick nor an exit restarts the timer
		private bool _running = false;

		public double InterVal
		{
			// Writes straight to the timer, so _interVal keeps the constructor's value.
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

		/// <summary>
		/// Returns the id of the first matching process in the given session. It returns 0 when the
		/// name is empty, nothing matches or the lookup throws.
		/// </summary>
		public static int GetProcessIdByName( string name, uint sessionId )
		{   
			int id = 0;
			try
			{
				if ( !string.IsNullOrEmpty ( name ) )
				{
					Process[] processes = Process.GetProcessesByName ( name );
					
					foreach ( Process p in processes )
					{	
						if ( p.SessionId == sessionId )
						{
							id = p.Id;
							break;
						}
					}

					// Every Process object that was fetched is disposed, matched or not; only the
					// int id is kept.
					foreach ( Process p in processes )
					{	
						p.Dispose();
					}
					Array.Clear ( processes, 0, processes.Length ); 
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
            // Turned off first so a slow scan cannot overlap the next tick.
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
							// kept until proc_Exited disposes it, so its exit is still watched
							Process p = Process.GetProcessById( pid );
							p.EnableRaisingEvents = true;
							p.Exited += new EventHandler( proc_Exited );
						}
						catch ( Exception )
						{
							Notify( false, pid );
						}
					}
				}
				else 
				{
					// The process is gone but Exited did not clear the id, so the false
					// notification is sent here.
					if ( consentProcId != 0 )
					{
						Notify( false, consentProcId );

						consentProcId = 0;
					}
				}
			}
			// Taken under the same lock as Start and Stop, so a Stop made during the scan keeps
			// the timer off.
			lock ( _timer )
			{
				_timer.Enabled = _running;
			}
        }

		private void proc_Exited( object sender, EventArgs e )
		{
			// Cleared first so the next tick can report a new instance of the process.
			consentProcId = 0;

			Process p = (Process) sender;
			if ( p != null )
			{	
				p.Exited -= new EventHandler( proc_Exited );
				int procId = p.Id;
				p.Dispose ();
				
				if ( Notify != null )
				{	
					Notify( false, procId );
				}
			}
			lock ( _timer )
			{
				// Restarts polling after an exit, but only while Start is still in effect.
				if ( !_timer.Enabled && _running )
				{
					_timer.Enabled = true;
				}
			}
		}

		internal void Stop ()
		{
			lock ( _timer )
			{
				_running = false;
				_timer.Enabled = false;
			}
		}

		internal void Start ()
		{
			lock ( _timer )
			{
				_running = true;
				_timer.Enabled = true;
			}
		}

	}
}
