/*
 * Checks that a screen frame decodes into a bitmap in the configured colours, then drives the
 * remote-control window against the connected device: a key press raised through its private
 * handler must show in the status bar and leave a 128 x 64 screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

using BrineVex.Packets;
using BrineVex.Service;

namespace BrineVex.Tests
{
	[Collection("Device")]
	public class RemoteControlTests
	{
		private DeviceFixture _device;

		public RemoteControlTests(DeviceFixture device)
		{
			_device = device;
		}

		[Fact]
		public void ScreenFrameIsDecodedInTheSettingColoursAndAShortOneIgnored()
		{
			// 10 x 3: ink at the four corners and at (4, 1).
			byte[] frame = { 10, 0, 3, 0, 0x80, 0x40, 0x08, 0x00, 0x80, 0x40 };
			Color back = GALMERIX_Settings.RemoteControlBackColor, fore = GALMERIX_Settings.RemoteControlForeColor;
			using (Bitmap screen = GALMERIX_RemoteControlPackets.DecodeScreenFrame(frame, back, fore)) {
				Assert.Equal(fore.ToArgb(), screen.GetPixel(0, 0).ToArgb());
				Assert.Equal(fore.ToArgb(), screen.GetPixel(9, 0).ToArgb());
				Assert.Equal(fore.ToArgb(), screen.GetPixel(0, 2).ToArgb());
				Assert.Equal(fore.ToArgb(), screen.GetPixel(9, 2).ToArgb());
				Assert.Equal(fore.ToArgb(), screen.GetPixel(4, 1).ToArgb());
				// (5, 1) has no ink, so it takes the background colour.
				Assert.Equal(back.ToArgb(), screen.GetPixel(5, 1).ToArgb());
			}
			// The same frame one byte short yields null instead of a bitmap.
			Assert.Null(GALMERIX_RemoteControlPackets.DecodeScreenFrame(new byte[] { 10, 0, 3, 0, 0x80, 0x40, 0x08, 0x00, 0x80 }, back, fore));
		}

		[Fact]
		public void TypedKeyReachesTheDeviceAndANewScreenComesBack()
		{
			_device.Connect();
			FormClient_RemoteControl form = FormClient_RemoteControl.GetSingletonHandler();
			form.Invoke((Action)form.Show);
			StatusStrip status = (StatusStrip)form.Controls["_ss_status"];
			// Polls the status text on the form's own thread until the window reports its key
			// state.
			Assert.True(DeviceFixture.WaitFor(() => UiHelper.On(form, () => status.Items[0].Text).StartsWith("keys: ")));

			UiHelper.Call(form, "FormClient_RemoteControl_KeyPress", form, new KeyPressEventArgs('x'));
			Assert.True(DeviceFixture.WaitFor(() => UiHelper.On(form, () => status.Items[0].Text).EndsWith("last: 'x'")));
			Bitmap screen = UiHelper.Field<Bitmap>(form, "_screen_bitmap");
			Assert.Equal(new Size(128, 64), screen.Size);
			// The pixel is read on the form's thread, where the private bitmap is used.
			Assert.Equal(GALMERIX_Settings.RemoteControlForeColor.ToArgb(), UiHelper.On(form, () => screen.GetPixel(0, 0)).ToArgb());
		}
	}
}
