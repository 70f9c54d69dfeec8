using System;
using System.Threading;
using System.Windows.Forms;

namespace BrineVex
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());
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
