using System;
using System.Threading;
using System.Windows.Forms;

using BrineVex.DebugConsole;
using BrineVex.Stream;

namespace BrineVex
{
	public static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			StartStreamServices();
			Application.Run(new FormMain());
		}

		/// <summary>
		/// Registers the terminal's debug output and starts listening on the terminal channel, so
		/// a request the terminal sends gets an answer. Called once, at start.
		/// </summary>
		public static void StartStreamServices()
		{
			GALMERIX_DebugConsole.RegisterDeviceHandlers();

			Thread thread = new Thread(() => {
				while (true) {
					try {
						GALMERIX_Stream.ChannelTerminal.Listen(GALMERIX_Stream.TaskName);
					} catch (GALMERIX_Stream.CCommunicationException) { }
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Runs a new window of type T on its own STA background thread with its own message loop,
		/// so several such windows can be open at once.
		/// </summary>
		public static void StartNewForm<T>() where T : Form, new()
		{
			Thread thread = new Thread(() => Application.Run(new T()));
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}
	}
}
