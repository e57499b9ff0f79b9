/*
 * Base for a two-way IPC peer addressed by a port Guid and an object name. CreateLocal publishes a
 * Transaction through Wko and hooks its SendEvent to the InteropSerialize2 helper, which passes
 * each incoming message asynchronously to RemoteMessage. BaseIpc2_OnServiceMessage then drops
 * messages whose sender is the local port and forwards the rest to OnRemoteMessage subscribers.
 * ConnectRemote gets a proxy for the peer, and SendToServer works only after both CreateLocal and
 * ConnectRemote have set their port Guids.
 */
using System;
using System.Runtime.CompilerServices;

namespace IXVEVO.TALSALIA.TS.CMN
{
	public class BaseIpc2 
	{
		private InteropSerialize2 _ser = null;

		internal class IpcType
		{
			private Guid m_portName;
			internal IpcType()
			{
				m_portName = Guid.Empty;
				m_objectUri = string.Empty;
			}

			public Guid PortName
			{
				get {return m_portName;}
				internal set {m_portName = value;}
			}
		
			private string m_objectUri;
			public string ObjectUri
			{
				get {return m_objectUri;}
				internal set 
				{
					m_objectUri = value;
				}
			}
		}

		/// <summary>
		/// Local and Remote hold Guid.Empty until their setup succeeds, and the send methods test
		/// for that to tell whether a side is ready.
		/// </summary>
		internal IpcType Local = null;
		private Transaction _LocalServerObj = null;
		internal IpcType Remote = null;
		private ITransaction _RemoteInterface = null;
		
		private Transaction.SendDelegate _RemoteMessage = null;
		
		protected event Transaction.SendDelegate OnRemoteMessage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _RemoteMessage += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ _RemoteMessage -= value; }
		}
		
		protected BaseIpc2()
		{
			_ser = new InteropSerialize2(this);
			Local = new IpcType();
			Remote = new IpcType();
			RemoteMessage = new Transaction.SendDelegate(BaseIpc2_OnServiceMessage);
		}
		
		internal Transaction.SendDelegate RemoteMessage;

		internal bool BaseIpc2_OnServiceMessage(Guid sender, string message)
		{
			if(Local != null)
			{
				// Skips messages tagged with this peer's own port, so a peer ignores what it sent
				// itself.
				if(!Local.PortName.Equals(sender))
				{
					return _RemoteMessage(sender,message);		
				}
			}
			return false;
		}
	
		/// <summary>
		/// Completes the asynchronous call started in InteropSerialize2.SendEvent, which passes the
		/// delegate in as the call's state object.
		/// </summary>
		internal void OnEndInvoke(IAsyncResult ar)
		{
			Transaction.SendDelegate sfa =(Transaction.SendDelegate)ar.AsyncState;
			sfa.EndInvoke(ar);
		}

		protected bool CreateLocal(Guid portname, string objectname)
		{
			try
			{
				if(_LocalServerObj == null)
				{
					Local.PortName = Guid.Empty; 
					Local.ObjectUri = string.Empty;

					// Publishing is tried up to five times, 100 ms apart, because Wko.Init returns
					// null on failure instead of throwing.
					for	(int x = 0; x < 5; ++x)
					{
						_LocalServerObj = (Transaction)Wko.Init(typeof(Transaction), portname.ToString(), objectname);
						if(_LocalServerObj != null)
						{
							break;
						}
						System.Threading.Thread.Sleep(100);
					}
					if(_LocalServerObj != null)
					{
						Local.PortName = portname;
						Local.ObjectUri = objectname;
						
						for	(int x = 0; x < 5; ++x)
						{
							try
							{
								_LocalServerObj.SendEvent += new Transaction.SendDelegate(_ser.SendEvent);
								break;
							}
							catch(Exception)
							{
								// After the fifth failed subscription the exception reaches the
								// outer catch, which clears _LocalServerObj so the method returns
								// false.
								if (x == 4)
									throw;
								System.Threading.Thread.Sleep(100);
								continue;
							}
						}
					}
				}
			}
			catch(Exception)
			{
				_LocalServerObj = null;
			}
			if(_LocalServerObj == null)
				return false;

			return true;

		}
		protected ITransaction ConnectRemote(Guid portname,  string objectname)
		{
			Remote.PortName = Guid.Empty;
			Remote.ObjectUri = string.Empty;
	
			// Builds the ipc URL from the Guid's string form and the object name, which is how
			// CreateLocal names the object it publishes.
			_RemoteInterface = (ITransaction)Activator.GetObject(typeof(ITransaction),"ipc://"+ portname.ToString() + "/" + objectname);
			if(_RemoteInterface!= null)
			{
				Remote.PortName = portname;
				Remote.ObjectUri = objectname;
			}
			return _RemoteInterface;
		}

		protected bool SendToServer(string message)
		{
			if(!Local.PortName.Equals(Guid.Empty))
			{
				if(!Remote.PortName.Equals(Guid.Empty))
				{
					return _RemoteInterface.Send(Local.PortName,message);
				}
			}
			return false;
		}

		protected bool SendToClient(ITransaction iTran, string message)
		{
			if(!Local.PortName.Equals(Guid.Empty))
			{
				return iTran.Send(Local.PortName,message);
			}
			return false;
		}

		protected string GetRemotePortName()
		{
			return Remote.PortName.ToString();
			
		}
		protected string GetLocalPortName()
		{
			return Local.PortName.ToString();
			
		}
	}
}
