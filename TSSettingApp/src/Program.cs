/*
 * Starts the program through the Visual Basic single-instance host. Main builds an App from the
 * startup arguments and runs it; the App constructor copies the arguments and, when the first one
 * is "region" followed by a culture name, switches the current thread's UI culture before any form
 * exists. The main window is then built from the same copy, and any exception during start-up ends
 * the program without a message.
 */
namespace TSSettingApp
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Microsoft.VisualBasic.ApplicationServices;

	public class Program
	{
		[STAThread]
		static void Main(string[] commandLine)
		{
			try
			{
				//exe does nothing if it finds previous instance of app
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				App app = new App(commandLine);
				app.Run(commandLine);
			}
			catch (Exception)
			{
				//bail silently
			}
		}
	}

	class App : WindowsFormsApplicationBase
	{
		/// <summary>
		/// Stays null when no arguments are given, and MainWindow then receives null.
		/// </summary>
		private string[] _commandLines = null;
		public App(string[] commandLine)
		{
			IsSingleInstance = true;
			EnableVisualStyles = true;

			ShutdownStyle = ShutdownMode.AfterAllFormsClose;

			if (commandLine.Length > 0)
			{
				//Create a copy of commandLine array for later use
				_commandLines = new string[commandLine.Length];
				commandLine.CopyTo(_commandLines, 0);
				// For example, "region fr-FR" sets the UI culture to fr-FR, while a name
				// CultureInfo rejects falls back to "EN"; a lone "region" changes nothing.
				if ((_commandLines.Length > 1) && (_commandLines[0].ToLowerInvariant() == "region"))
				{
					if (!string.IsNullOrEmpty(_commandLines[1]))
					{
						try
						{
							System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(_commandLines[1]);
						}
						catch (ArgumentException)
						{
							//Set to default culture
							System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("EN");
						}
					}
				}
			}
		}

		protected override void OnCreateMainForm()
		{
			MainForm = new MainWindow(_commandLines);
		}

		protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
		{
			base.OnStartupNextInstance(eventArgs);
		}
	}
}
