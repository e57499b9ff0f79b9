/*
 * Publishes a new instance of a remotable type on an IPC channel, so that other processes can
 * reach it by port name and object name. It returns the instance itself to the caller. Empty names
 * or any exception give null.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace IXVEVO.TALSALIA.TS.CMN
{
	public static class Wko
	{
		public static object Init(Type type, string portName, string objectName )
		{
			if(string.IsNullOrEmpty(portName) || string.IsNullOrEmpty(objectName))
			{
				return null;
			}

			const string NameProperty = "name";
			const string PortNameProperty = "portName";
			const string authorizedGroupProperty = "authorizedGroup";

			const bool ensureSecurity = true;

			SecurityIdentifier sidEveryone  = null;
			string sEveryone = null;
			BinaryServerFormatterSinkProvider serverProvider = null;
			BinaryClientFormatterSinkProvider clientProvider = null;		
			Hashtable ht = null;
			IpcChannel ipc = null;
	
			try
			{
				// Everyone is looked up by its SID and translated to an account name, because
				// authorizedGroup takes a name and that name changes with the system language.
				sidEveryone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				sEveryone = ((NTAccount)sidEveryone.Translate(typeof(NTAccount))).ToString();
				 
				serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
				clientProvider = new BinaryClientFormatterSinkProvider();
		
				ht = new Hashtable();
				// An empty channel name lets more than one IPC channel be registered in the same
				// process.
				ht[NameProperty] = string.Empty;
				ht[PortNameProperty] = portName;
				ht[authorizedGroupProperty] = sEveryone;

				ipc = new IpcChannel(ht,clientProvider,serverProvider);

                ChannelServices.RegisterChannel(ipc, ensureSecurity);
				// The owner gets the published object itself and subscribes to its events in-process,
				// so no delegate crosses the channel and remote callers need only Low deserialization.
				MarshalByRefObject local = (MarshalByRefObject)Activator.CreateInstance(type);
				RemotingServices.Marshal(local, objectName, type);

				return local;
			}
			catch(Exception)
			{
			}

			return null;
		}
	}
}
