namespace TSSettingApp
{
	/// <summary>
	/// holds the presenter's connection to the agent
	/// </summary>
	public class ClientIPCImplWrapper
	{
		public readonly IXVEVO.TALSALIA.TS.ClientIPC.ClientIPCImpl _ipc = new IXVEVO.TALSALIA.TS.ClientIPC.ClientIPCImpl();
	}
}
