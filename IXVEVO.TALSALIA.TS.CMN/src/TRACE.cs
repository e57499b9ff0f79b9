using System.Diagnostics;

namespace IXVEVO.TALSALIA.TS.CMN
{
	/// <summary>
	/// Compiler Directives :: TRACE_ON  Enables all trace log outputs
	/// </summary>
	static public class TRACE
	{
		[Conditional("TRACE_ON")]
		static public void InitializeLogFile(string fileName)
		{
		}

		[Conditional("TRACE_ON")]
		static public void WriteLine(string outputText)
		{
		}

		[Conditional("TRACE_ON")]
		static public void CloseLogFile()
		{
		}
	}
}
