/*
 * Shows the terminal's screen and status line as they arrive and sends each typed character to the
 * terminal. Frame handlers registered in the constructor store the latest screen bytes and pass
 * them to _RedrawScreen, which decodes them into a bitmap in the chosen colors; the picture box
 * stretches that bitmap to fit when it paints. Showing the window while connected asks the
 * terminal for both frames. Changing a color decodes the stored frame again, so the screen updates
 * without waiting for the next frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BrineVex.Packets;
using BrineVex.Stream;

namespace BrineVex.Service
{
	/// <summary>
	/// Shows the terminal's screen and status line, and sends the keys typed here to it.
	/// </summary>
	public partial class FormClient_RemoteControl : FormClient
	{
		/// <summary>
		/// Last screen frame as received, kept so that a color change can decode it again.
		/// </summary>
		private byte[] _screen_data;
		/// <summary>
		/// Bitmap from the last decode; each new one replaces and disposes the old.
		/// </summary>
		private Bitmap _screen_bitmap;

		public FormClient_RemoteControl()
		{
			InitializeComponent();
			ApplyLocalization();

			// Frames arrive on the communication thread and reach the window through BeginInvoke.
			GALMERIX_Stream.ChannelAsync.RegisterHandler(GALMERIX_Stream.ECommand.ASYNCRC_SCREEN_FRAME,
				(id, data) => PostToWindow(() => { _screen_data = data; _RedrawScreen(); }));
			GALMERIX_Stream.ChannelAsync.RegisterHandler(GALMERIX_Stream.ECommand.ASYNCRC_STATUS_FRAME,
				(id, data) => PostToWindow(() => _tssl_status.Text = GALMERIX_Stream.Encoding.GetString(data)));
		}

		public static FormClient_RemoteControl GetSingletonHandler()
		{
			return GetSingleton<FormClient_RemoteControl>();
		}

		public override void ApplyLocalization()
		{
			base.ApplyLocalization();
			Text = GALMERIX_Localization.GetCurrentLocalization("Remote control");
			_tsmi_back_color.Text = GALMERIX_Localization.GetCurrentLocalization("Back color...");
			_tsmi_fore_color.Text = GALMERIX_Localization.GetCurrentLocalization("Fore color...");
		}

		private void _Send(GALMERIX_Stream.ECommand command, params byte[][] datas)
		{
			try {
				// Requests go out as REQ packages on the async channel, with the data parts passed
				// as given: a key press sends one part and a frame request sends none.
				GALMERIX_Stream.ChannelAsync.SendPackage(
					new GALMERIX_Stream.CPackage(GALMERIX_Stream.EID.REQ, GALMERIX_Stream.EDirection.OUT, command, datas),
					GALMERIX_Stream.TaskName);
			} catch (GALMERIX_Stream.CCommunicationException) {
				// The exception has logged itself; the window goes on.
			}
		}

		/// <summary>
		/// Decodes the last screen frame again in the current colours; a short frame leaves the
		/// screen as it was.
		/// </summary>
		private void _RedrawScreen()
		{
			if (_screen_data == null)
				return;
			Bitmap bitmap = GALMERIX_RemoteControlPackets.DecodeScreenFrame(_screen_data,
				GALMERIX_Settings.RemoteControlBackColor, GALMERIX_Settings.RemoteControlForeColor);
			if (bitmap == null)
				return;
			// The old bitmap is disposed only once a new one is ready.
			if (_screen_bitmap != null)
				_screen_bitmap.Dispose();
			_screen_bitmap = bitmap;
			_pb_screen.Invalidate();
		}

		private void _pb_screen_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(GALMERIX_Settings.RemoteControlBackColor);
			if (_screen_bitmap == null)
				return;
			// Nearest-neighbour sampling with a half-pixel offset keeps each pixel a sharp block
			// when the small bitmap is stretched.
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
			e.Graphics.DrawImage(_screen_bitmap, _pb_screen.ClientRectangle);
		}

		private void _pb_screen_Resize(object sender, EventArgs e)
		{
			// The bitmap stretches to the whole client area, so any change of size needs a full
			// repaint.
			_pb_screen.Invalidate();
		}

		private void FormClient_RemoteControl_VisibleChanged(object sender, EventArgs e)
		{
			// Both frames are requested each time the window becomes visible while connected, so
			// it shows the current state instead of waiting for a change.
			if (Visible && GALMERIX_Stream.IsConnected) {
				_Send(GALMERIX_Stream.ECommand.ASYNCRC_SCREEN_REQUEST);
				_Send(GALMERIX_Stream.ECommand.ASYNCRC_STATUS_REQUEST);
			}
		}

		private void FormClient_RemoteControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			_Send(GALMERIX_Stream.ECommand.ASYNCRC_KEYBOARD_FRAME, GALMERIX_Stream.Encoding.GetBytes(new[] { e.KeyChar }));
			// KeyPreview lets the form see every key first, and Handled stops the window from
			// processing the key any further.
			e.Handled = true;
		}

		private void _SelectColor(Color color, Action<Color> store)
		{
			using (ColorDialog dialog = new ColorDialog()) {
				dialog.Color = color;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// A cancelled dialog returns before anything is stored or redrawn.
				store(dialog.Color);
			}
			// The redraw decodes the stored frame in the new colors, and Invalidate repaints the
			// background even when there is no frame yet.
			_RedrawScreen();
			_pb_screen.Invalidate();
		}

		private void _tsmi_back_color_Click(object sender, EventArgs e)
		{
			_SelectColor(GALMERIX_Settings.RemoteControlBackColor, color => GALMERIX_Settings.RemoteControlBackColor = color);
		}

		private void _tsmi_fore_color_Click(object sender, EventArgs e)
		{
			_SelectColor(GALMERIX_Settings.RemoteControlForeColor, color => GALMERIX_Settings.RemoteControlForeColor = color);
		}
	}
}
