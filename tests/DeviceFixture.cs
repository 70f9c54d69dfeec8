using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

using BrineVex;
using BrineVex.DebugConsole;
using BrineVex.Stream;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrineVex.Tests
{
	/// <summary>
	/// Starts the program's stream services once and the device stand-in on a folder of its own
	/// with volumes DF and SD; Connect links GALMERIX_Stream to it the way FormMain does.
	/// </summary>
	public class DeviceFixture : IDisposable
	{
		public static readonly string Root = _FindRoot();

		public string Folder { get; private set; }
		public string Port { get; private set; }
		private Process _device;

		public DeviceFixture()
		{
			// Opens the display before the tests start their threads: under Mono, a display that
			// fails to open once stays closed for the whole run.
			new System.Windows.Forms.Form().Dispose();
			Program.StartStreamServices();
			Folder = Path.Combine(Path.GetTempPath(), "galmerix-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Folder, "DF"));
			Directory.CreateDirectory(Path.Combine(Folder, "SD"));
			_device = StartPython("stubs/galmerix_device.py", Folder);
			Port = _device.StandardOutput.ReadLine();
		}

		public void Connect()
		{
			ConnectTo(Port);
		}

		/// <summary>
		/// Connects and waits until the communication thread has started and emptied the input,
		/// since a frame that arrives before that is dropped.
		/// </summary>
		public static void ConnectTo(string port, Action connect = null)
		{
			string started = "Communication thread started on " + port + " ";
			Func<int> count_started = () => GALMERIX_DebugConsole.Listen(line => { }, () => { }).Count(line => line.Contains(started));
			int count_before = count_started();

			if (connect != null) {
				connect();
			} else {
				GALMERIX_Settings.DeviceSerialPort = port;
				GALMERIX_Settings.DeviceSerialPortBaudRate = 115200;
				GALMERIX_Stream.ConnectFromSettings();
			}
			Assert.True(WaitFor(() => count_started() > count_before));
			Task.Delay(200).Wait();
		}

		public static Process StartPython(string script, string argument)
		{
			ProcessStartInfo info = new ProcessStartInfo("python3", string.Format("-u \"{0}\" \"{1}\"", Path.Combine(Root, script), argument));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = info.RedirectStandardInput = true;
			return Process.Start(info);
		}

		/// <summary>Waits up to the timeout for a condition that another thread makes true.</summary>
		public static bool WaitFor(Func<bool> condition, int timeout = 3000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeout);
			while (!condition() && DateTime.Now < end)
				Task.Delay(20).Wait();
			return condition();
		}

		public void Dispose()
		{
			GALMERIX_Stream.Disconnect();
			_device.Kill();
			Directory.Delete(Folder, true);
		}

		private static string _FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}
	}

	[CollectionDefinition("Device")]
	public class DeviceCollection : ICollectionFixture<DeviceFixture> { }
}
