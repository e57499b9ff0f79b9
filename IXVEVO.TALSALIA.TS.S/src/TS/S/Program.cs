/*
 * Entry point that hands one instance of the service class to ServiceBase.Run, which blocks until
 * the service stops. WriteLine discards its message.
 */
using System.ServiceProcess;
using System.Diagnostics;
using IXVEVO.TALSALIA.TS;
namespace IXVEVO.TALSALIA.TS.S {
	static class Program
	{
		private static TraceSwitch tsSwitch = new TraceSwitch("tsSwitch","");

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main()
		{
			ServiceBase[] ServicesToRun;

			ServicesToRun = new ServiceBase[] { new HP_TALSALIA_TS_S() };

			ServiceBase.Run(ServicesToRun);

		}

		public static void WriteLine( string message )
		{
		}

		

	}
}
