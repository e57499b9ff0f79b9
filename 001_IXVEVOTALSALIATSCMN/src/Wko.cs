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
			string sPath = null;
			Uri uri = null;
			string sUri = null;
	
			try
			{
				sidEveryone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				sEveryone = ((NTAccount)sidEveryone.Translate(typeof(NTAccount))).ToString();
				 
				serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
				clientProvider = new BinaryClientFormatterSinkProvider();
		
				ht = new Hashtable();
				ht[NameProperty] = string.Empty;
				ht[PortNameProperty] = portName;
				ht[authorizedGroupProperty] = sEveryone;

				ipc = new IpcChannel(ht,clientProvider,serverProvider);

                ChannelServices.RegisterChannel(ipc, ensureSecurity);
				RemotingConfiguration.RegisterWellKnownServiceType(type, objectName, WellKnownObjectMode.Singleton);

				sPath = string.Empty;
				foreach(IChannel channel in ChannelServices.RegisteredChannels)
				{				
					if (channel.GetType().Equals(typeof(IpcChannel)))
					{
						foreach(string s in ((ChannelDataStore)((IpcChannel)channel).ChannelData).ChannelUris)
						{
							uri = new Uri(s);
							sUri = uri.ToString();
							if(sUri.Contains(portName))
							{
								sPath = sUri;
							}
						}
					}
				}

				string sRegisteredName = string.Empty;
				foreach(WellKnownServiceTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownServiceTypes())
				{
					 string opath = entry.ObjectUri;
					 if(opath.Contains(objectName))
						 sRegisteredName = opath;
				}

				string iPath = sPath + sRegisteredName;

				return Activator.GetObject(type, iPath);
			}
			catch(Exception)
			{
			}

			return null;
		}
	}
}
