/*
 * Drives the main window through connect, ping and disconnect with the test device. The form runs
 * on its own STA thread, and the test reaches its private controls and handlers through UiHelper.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using BrineVex.Stream;

namespace BrineVex.Tests
{
	[Collection("Device")]
	public class FormMainTests
	{
		private DeviceFixture _device;

		public FormMainTests(DeviceFixture device)
		{
			_device = device;
		}

		private static T _Control<T>(FormMain form, string name) where T : class
		{
			return UiHelper.Field<T>(form, name);
		}

		[Fact]
		public void ConnectPingAndDisconnectThroughTheMainWindow()
		{
			// Starts from no link, since other tests in the collection may have left one open.
			GALMERIX_Stream.Disconnect();
			FormMain form = null;
			using (ManualResetEvent shown = new ManualResetEvent(false)) {
				// The form needs its own STA thread with a message loop; the test thread waits on
				// shown and then talks to the form through Invoke.
				Thread thread = new Thread(() => {
					form = new FormMain();
					form.Load += delegate { shown.Set(); };
					Application.Run(form);
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				Assert.True(shown.WaitOne(10000));
			}
			Button connection = _Control<Button>(form, "_btn_connection");
			Label ping_time = _Control<Label>(form, "_lab_pingtime");
			try {
				UiHelper.On(form, () => _Control<ComboBox>(form, "_cb_port").Text = _device.Port);
				UiHelper.On(form, () => _Control<ComboBox>(form, "_cb_baudrate").Text = "115200");
				// The click is posted with BeginInvoke so that ConnectTo can watch the log for the
				// communication thread starting while the form connects.
				DeviceFixture.ConnectTo(_device.Port, () => form.BeginInvoke((Action)(() => UiHelper.Call(form, "_btn_connection_Click", connection, EventArgs.Empty))));
				Assert.True(DeviceFixture.WaitFor(() => UiHelper.On(form, () => connection.Text) == "Disconnect"));
				Assert.True(UiHelper.On(form, () => _Control<Button>(form, "_btn_show_file_explorer").Enabled));

				UiHelper.Call(form, "_btn_ping_Click", null, EventArgs.Empty);
				// A successful ping shows its time in milliseconds in the normal text color.
				Assert.Matches(new Regex(@"^\d+ ms$"), UiHelper.On(form, () => ping_time.Text));
				Assert.Equal(SystemColors.ControlText, UiHelper.On(form, () => ping_time.ForeColor));

				UiHelper.Call(form, "_btn_connection_Click", connection, EventArgs.Empty);
				Assert.True(DeviceFixture.WaitFor(() => UiHelper.On(form, () => connection.Text) == "Connect"));
				Assert.False(GALMERIX_Stream.IsConnected);
			} finally {
				// Ends the form's message loop on its own thread so the background thread
				// finishes, even when an assertion failed.
				form.Invoke((Action)(() => { Application.ExitThread(); form.Dispose(); }));
			}
		}
	}
}
