using System;

namespace IXVEVO.TALSALIA.TS.CMN
{
	[Serializable]
	internal class InteropSerialize2 :MarshalByRefObject
	{
		object _parent = null;
		internal InteropSerialize2(object parent)
		{
			_parent = parent;
		}

		// An infinite lifetime, as Transaction has, so a remoted callback never expires while idle
		public override object InitializeLifetimeService()
		{
			return null;
		}

		internal bool SendEvent(Guid sender, string message)
		{
			if(((BaseIpc2)_parent).RemoteMessage != null)
			{
				((BaseIpc2)_parent).RemoteMessage.BeginInvoke
					(
					sender, message, new AsyncCallback(((BaseIpc2)_parent).OnEndInvoke),
					((BaseIpc2)_parent).RemoteMessage
					);
				return true;
			}		

			return false;
		}
	}
}
