/*
 * Checks the debug console against the program's log. Lines written before and after the window
 * opens both show in it, messages are formatted only when given arguments, and commands typed into
 * the window reach the test device, whose answers are logged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

using BrineVex.DebugConsole;
using BrineVex.Service;

namespace BrineVex.Tests
{
	[Collection("Device")]
	public class DebugConsoleTests
	{
		private DeviceFixture _device;

		public DebugConsoleTests(DeviceFixture device)
		{
			_device = device;
		}

		private static string _Log(FormClient_DebugConsole console)
		{
			// Reads the log box on the window's thread through UiHelper.On.
			return UiHelper.On(console, () => console.Controls["_tb_log"].Text);
		}

		[Fact]
		public void LinesBeforeAndAfterOpeningShowInTheWindow()
		{
			GALMERIX_DebugConsole.DBG("_test", "logged before {0}", "opening");
			FormClient_DebugConsole console = FormClient_DebugConsole.GetSingletonHandler();
			GALMERIX_DebugConsole.DBG("_test", "logged after opening");

			// The later line is awaited first because it arrives asynchronously; once it shows,
			// the earlier line must be there too.
			Assert.True(DeviceFixture.WaitFor(() => _Log(console).Contains("_test logged after opening")));
			Assert.Contains("_test logged before opening", _Log(console));
		}

		[Fact]
		public void FormatsWithArgsAndKeepsBracesWithout()
		{
			GALMERIX_DebugConsole.DBG("_test", "{0} of {1}", 3, 4);
			GALMERIX_DebugConsole.DBG("_test", "CRC16: {0}->{1}");
			// Listen returns the lines logged so far, and the last two are this test's because the
			// tests do not run in parallel.
			string[] lines = GALMERIX_DebugConsole.Listen(line => { }, () => { });

			Assert.EndsWith(" _test 3 of 4", lines[lines.Length - 2]);
			Assert.EndsWith(" _test CRC16: {0}->{1}", lines[lines.Length - 1]);
		}

		[Fact]
		public void ConsoleCommandsReachTheDeviceAndItsAnswersTheLog()
		{
			_device.Connect();
			FormClient_DebugConsole console = FormClient_DebugConsole.GetSingletonHandler();
			TextBox command = (TextBox)console.Controls["_tb_command"];
			// The empty command is sent as well; the assertions below check that it logs no '> '
			// line ending in a carriage return.
			foreach (string text in new[] { "ping", "echo", "request", "" }) {
				UiHelper.On(console, () => command.Text = text);
				UiHelper.Call(console, "_tb_command_KeyDown", command, new KeyEventArgs(Keys.Enter));
			}

			string device = GALMERIX_DebugConsole.TaskNameDevice;
			// The NACLOW answer to the unknown 'request' command is awaited before the other lines
			// are checked.
			Assert.True(DeviceFixture.WaitFor(() => _Log(console).Contains(device + " answer NACLOW UNKNOWN_CMD")));
			string log = _Log(console);
			Assert.Contains(device + " > ping", log);
			Assert.Contains(device + " PONG matched", log);
			Assert.Contains(device + " echo matched", log);
			Assert.DoesNotContain(device + " > \r", log);

			UiHelper.On(console, () => command.Text = "clear");
			UiHelper.Call(console, "_tb_command_KeyDown", command, new KeyEventArgs(Keys.Enter));
			// 'clear' empties the log box, so the earlier reply disappears from it.
			Assert.True(DeviceFixture.WaitFor(() => !_Log(console).Contains("PONG matched")));
		}
	}
}
