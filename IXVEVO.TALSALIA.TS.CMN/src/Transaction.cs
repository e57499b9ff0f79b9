/*
 * Remotable object that other processes call through Send. Each call is handed to the subscribed
 * SendEvent handlers and returns their result, or false when none is subscribed. The null lease
 * keeps the object alive while idle.
 */
using System;
using System.Runtime.CompilerServices;

namespace IXVEVO.TALSALIA.TS.CMN
{
	public class Transaction : MarshalByRefObject, ITransaction
	{
        public delegate bool SendDelegate(Guid sender, string message);
        private SendDelegate _SendEvent;

        public Transaction()
		{
		}

		// Give this client object an infinite lifetime by returing a null service lease
		public override object InitializeLifetimeService()
		{
            return null;
		}

		public bool Send(Guid sender, string message)
		{
            if ((_SendEvent != null) && (_SendEvent.GetInvocationList() != null) && (_SendEvent.GetInvocationList().Length > 0))
            {
                // With several handlers, the multicast call returns only the last handler's
                // result.
                return _SendEvent(sender, message);
            }
            return false;
		}

		public event SendDelegate SendEvent
		{
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _SendEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _SendEvent -= value; }
		}
	} 
}
