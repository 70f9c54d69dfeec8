/*
 * Loads the saved serial-port settings into the controls, writes every checkbox change back to
 * GALMERIX_Settings, and connects or disconnects GALMERIX_Stream on demand. The stream reports
 * back through two events. The connection event is marshalled to the UI thread and switches the
 * controls between their connected and disconnected states. The statistics event only stores byte
 * counters under a lock. A one-second thread-pool timer reads those counters and shows totals and
 * per-second rates. Closing the window only hides it unless Exit cleared _do_hide; in that case an
 * open connection is closed first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Ports;
using BrineVex.Stream;
using BrineVex.Service;
using System.Threading;
using BrineVex.Packets;

namespace BrineVex
{
	public partial class FormMain : FormClient
	{
		/// <summary>
		/// True until Exit is clicked. FormMain_FormClosing reads it to choose between hiding the
		/// window and really closing it.
		/// </summary>
		private bool _do_hide = true;
		/// <summary>
		/// The latest totals from GALMERIX_Stream. They are written on the thread that raises
		/// EventIOStatisticChanged and read by the timer callback, so both sides go through
		/// _mutex_bytes_txrx.
		/// </summary>
		private ulong _bytes_received = 0;
		private ulong _bytes_transfered = 0;
		private object _mutex_bytes_txrx = new object();

		/// <summary>
		/// Totals seen at the previous timer tick, used for the rate. They are only touched inside
		/// Invoke delegates on the UI thread, so they need no lock.
		/// </summary>
		private ulong _bytes_received_prev = 0;
		private ulong _bytes_transfered_prev = 0;

		/// <summary>
		/// Kept in a field so the timer stays referenced and keeps firing every second.
		/// </summary>
		private System.Threading.Timer _timer_speedmeter;

		public FormMain()
		{
			InitializeComponent();

			// The language must be selected before ApplyLocalization so the first texts come out
			// in the saved language.
			GALMERIX_Localization.SelectLanguageByName(GALMERIX_Settings.LanguageName);
			ApplyLocalization();

			Text += string.Format(" v. {0}", Application.ProductVersion);

			// The debug console button, its startup checkbox and its tray item are hidden. The
			// ShowDebugConsoleOnStartup setting is still loaded and saved.
			_btn_show_debug_console.Visible = _cb_show_debug_console_on_startup.Visible = false;
			_tsmi_debug_console.Visible = false;
		}

		public override void ApplyLocalization()
		{
			base.ApplyLocalization();

			// The connection caption follows the live state, so re-localizing while connected
			// keeps "Disconnect".
			string str_connect_disconnect
				= GALMERIX_Stream.IsConnected ?
				GALMERIX_Localization.GetCurrentLocalization("Disconnect") :
				GALMERIX_Localization.GetCurrentLocalization("Connect");

			_tsmi_connection     .Text = str_connect_disconnect;
			_tsmi_remote_control .Text = GALMERIX_Localization.GetCurrentLocalization("Remote control");
			_tsmi_file_explorer  .Text = GALMERIX_Localization.GetCurrentLocalization("File explorer");
			_tsmi_debug_console  .Text = GALMERIX_Localization.GetCurrentLocalization("Debug console");

			_tsmi_exit.Text = GALMERIX_Localization.GetCurrentLocalization("Exit");

			_cb_show_debug_console_on_startup.Text = GALMERIX_Localization.GetCurrentLocalization("Show when started");
			_cb_show_file_explorer_on_startup.Text = GALMERIX_Localization.GetCurrentLocalization("Show when started");
			_cb_show_remote_control_on_startup.Text = GALMERIX_Localization.GetCurrentLocalization("Show when started");
			_cb_hide_main_form_on_startup.Text = GALMERIX_Localization.GetCurrentLocalization("Hide this window when started");
			_cb_autoconnect_on_startup.Text = GALMERIX_Localization.GetCurrentLocalization("Autoconnect when started");

			_btn_show_remote_control .Text = GALMERIX_Localization.GetCurrentLocalization("Remote control");
			_btn_show_file_explorer  .Text = GALMERIX_Localization.GetCurrentLocalization("File explorer");
			_btn_show_debug_console  .Text = GALMERIX_Localization.GetCurrentLocalization("Debug console");

			_btn_ping.Text = GALMERIX_Localization.GetCurrentLocalization("Ping");

			_btn_connection.Text = str_connect_disconnect;
			_gb_activity_stats.Text = GALMERIX_Localization.GetCurrentLocalization("Activity");

			label1.Text = GALMERIX_Localization.GetCurrentLocalization("Port:");
			label2.Text = GALMERIX_Localization.GetCurrentLocalization("Baudrate:");
			label3.Text = GALMERIX_Localization.GetCurrentLocalization("Transfered:");
			label4.Text = GALMERIX_Localization.GetCurrentLocalization("Received:");
		}

		public void SelectLanguage(string name)
		{
			GALMERIX_Localization.SelectLanguageByName(name);
			// Stores the name the localization actually resolved rather than the argument. A null
			// argument, sent by the default-language menu item, is stored that way too.
			GALMERIX_Settings.LanguageName = GALMERIX_Localization.CurrentLanguageName;

			ApplyLocalizationToAll();
		}

		private void FormMain_Load(object sender, EventArgs e)
		{
			// Setting Checked here fires the CheckedChanged handlers, which write the same values
			// straight back to GALMERIX_Settings.
			_cb_port         .Text       = GALMERIX_Settings.DeviceSerialPort;
			_cb_baudrate     .Text       = GALMERIX_Settings.DeviceSerialPortBaudRate.ToString();
			_cb_autoconnect_on_startup           .Checked  = GALMERIX_Settings.AutoConnectOnStartup;
			_cb_hide_main_form_on_startup        .Checked  = GALMERIX_Settings.HideMainFormOnStartup;
			_cb_show_remote_control_on_startup   .Checked  = GALMERIX_Settings.ShowRemoteControlOnStartup;
			_cb_show_file_explorer_on_startup    .Checked  = GALMERIX_Settings.ShowFileExplorerOnStartup;
			_cb_show_debug_console_on_startup    .Checked  = GALMERIX_Settings.ShowDebugConsoleOnStartup;

			GALMERIX_Stream.EventConnectionChanged += GALMERIX_Stream_ConnectionChanged;
			GALMERIX_Stream.EventIOStatisticChanged += GALMERIX_Stream_IOStatisticChanged;

			// Due time 0 and period 1000 ms: the first tick runs at once, and each delta between
			// ticks reads as bytes per second. The counters are copied under the lock and
			// formatted outside it. The format puts literal spaces between digit groups, and Trim
			// removes spaces left in front of short numbers. Example: previous total 1000 and
			// current total 3500 give "2 500 bytes/sec".
			_timer_speedmeter = new System.Threading.Timer(delegate {
				UInt64 _bytes_received_this;
				UInt64 _bytes_transfered_this;

				lock (_mutex_bytes_txrx) {
					_bytes_received_this = _bytes_received;
					_bytes_transfered_this = _bytes_transfered;
				}

				// The callback runs on a thread-pool thread. Invoke can throw, for example before
				// the handle exists or after the form is disposed, and the empty catch keeps such
				// errors from escaping the callback.
				try {
					this.Invoke((Action)delegate {
						_lab_received.Text = _bytes_received_this.ToString("### ### ### ### ### ##0").Trim()
							+ " " + GALMERIX_Localization.GetCurrentLocalization("bytes");

						_lab_transfered.Text = _bytes_transfered_this.ToString("### ### ### ### ### ##0").Trim()
							+ " " + GALMERIX_Localization.GetCurrentLocalization("bytes");

						_lab_speed_received.Text = (_bytes_received_this - _bytes_received_prev).ToString("### ### ##0").Trim()
							+ " " + GALMERIX_Localization.GetCurrentLocalization("bytes/sec");

						_lab_speed_transfered.Text = (_bytes_transfered_this - _bytes_transfered_prev).ToString("### ### ##0").Trim()
							+ " " + GALMERIX_Localization.GetCurrentLocalization("bytes/sec");

						_bytes_received_prev = _bytes_received_this;
						_bytes_transfered_prev = _bytes_transfered_this;
					});
				} catch (Exception) { }
			}, null, 0, 1000);

			// Autoconnect runs before the IsConnected check below, so the startup windows open
			// only if that attempt succeeded.
			if (GALMERIX_Settings.AutoConnectOnStartup) {
				_Connect();
			}

			if (GALMERIX_Settings.HideMainFormOnStartup) {
				// Queued with BeginInvoke so Hide runs after Load returns and the form has been
				// shown. Calling Hide directly here would be undone by the show that follows Load.
				BeginInvoke((Action)Hide);
			}

			if (GALMERIX_Stream.IsConnected) {
				if (GALMERIX_Settings.ShowRemoteControlOnStartup) _ShowRemoteControl();
				if (GALMERIX_Settings.ShowFileExplorerOnStartup) _ShowFileExplorer();
			}
		}

		/// <summary>
		/// May be raised off the UI thread, so all control changes go through Invoke.
		/// </summary>
		private void GALMERIX_Stream_ConnectionChanged(bool is_connected)
		{
			try {
				this.Invoke((Action)delegate {
					if (is_connected) {
						_tsmi_connection.Text = _btn_connection.Text =
							GALMERIX_Localization.GetCurrentLocalization("Disconnect");
						_tsmi_connection.Image = _btn_connection.Image = Properties.Resources.Main_Disconnect;

						_cb_port.Enabled = _cb_baudrate.Enabled = false;

						// The statistics labels stay blank until the next timer tick fills them.
						_lab_received.Text =
						_lab_transfered.Text =
						_lab_speed_received.Text =
						_lab_speed_transfered.Text = string.Empty;

						// Resetting the previous totals makes the first rate after connecting
						// equal to the whole current total.
						_bytes_transfered_prev =
						_bytes_received_prev = 0;


						_gb_activity_stats.Visible =
						_btn_show_remote_control.Enabled =
						_btn_show_file_explorer.Enabled =
						_btn_show_debug_console.Enabled =
							true;
					} else {
						_tsmi_connection.Text = _btn_connection.Text =
							GALMERIX_Localization.GetCurrentLocalization("Connect");
						_tsmi_connection.Image = _btn_connection.Image = Properties.Resources.Main_Connect;

						_cb_port.Enabled = _cb_baudrate.Enabled = true;

						_gb_activity_stats.Visible =
						_btn_show_remote_control.Enabled =
						_btn_show_file_explorer.Enabled =
						_btn_show_debug_console.Enabled =
							false;
					}
				});
			} catch (Exception) {}
		}
		
		/// <summary>
		/// Only stores the values, so it is cheap on the stream's thread. Display happens in the
		/// timer callback.
		/// </summary>
		private void GALMERIX_Stream_IOStatisticChanged(ulong bytes_received, ulong bytes_transfered)
		{
			lock (_mutex_bytes_txrx) {
				_bytes_received = bytes_received;
				_bytes_transfered = bytes_transfered;
			}
		}

		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancelling the close and hiding keeps the application running behind the tray icon.
			// Double-clicking the icon brings the form back.
			if (_do_hide) {
				e.Cancel = true;
				Hide();
			} else {
				if (GALMERIX_Stream.IsConnected) {
					GALMERIX_Stream.Disconnect();
				}
			}
		}

		private void FormMain_Shown(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Reads the port and baud rate from GALMERIX_Settings, so callers must store them first. A
		/// failure is shown in a message box and not rethrown.
		/// </summary>
		private void _Connect()
		{
			try {
				GALMERIX_Stream.ConnectFromSettings();
			} catch (Exception e) {
				MessageBox.Show(e.Message, GALMERIX_Localization.GetCurrentLocalization("Connection error."));
			}
		}

		private void _ShowRemoteControl()
		{
			FormClient_RemoteControl _form_remote_control = FormClient_RemoteControl.GetSingletonHandler();

			if (_form_remote_control.WindowState == FormWindowState.Minimized) {
				_form_remote_control.WindowState = FormWindowState.Normal;
			}

			// Show and Activate are queued on the thread that owns the remote-control form's
			// handle rather than run inline.
			_form_remote_control.BeginInvoke((Action)delegate {
				_form_remote_control.Show();
				_form_remote_control.Activate();
			});
		}

		private void _ShowFileExplorer()
		{
			// Opens the form through Program.StartNewForm rather than through a
			// GetSingletonHandler instance like the other two show methods.
			Program.StartNewForm<FormClient_FileExplorer>();
 		}

		private void _ShowDebugConsole()
		{
			FormClient_DebugConsole _form_debug_console = FormClient_DebugConsole.GetSingletonHandler();

			if (_form_debug_console.WindowState == FormWindowState.Minimized) {
				_form_debug_console.WindowState = FormWindowState.Normal;
			}

			_form_debug_console.BeginInvoke((Action)delegate {
				_form_debug_console.Show();
				_form_debug_console.Activate();
			});
		}
		
		private void _cb_port_DropDown(object sender, EventArgs e)
		{
			// Rebuilt on every drop-down so ports attached since the last look appear. Text typed
			// into the box is not changed.
			_cb_port.Items.Clear();
			_cb_port.Items.AddRange(SerialPort.GetPortNames());
		}

		private void _cb_autoconnect_on_startup_CheckedChanged(object sender, EventArgs e)
		{
			GALMERIX_Settings.AutoConnectOnStartup = _cb_autoconnect_on_startup.Checked;
		}

		#region ContextMenu on mouse click

		private void _ni_main_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Show();
			Activate();
		}

		private void _cms_main_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
		#endregion

		private void _tsmi_language_DropDownOpening(object sender, EventArgs e)
		{
			// Rebuilt on each opening so the check mark follows the current language. The first
			// item selects the default language by passing null and is checked when
			// CurrentLanguage is null.
			_tsmi_language.DropDownItems.Clear();

			GALMERIX_Localization.CLanguage _current_language = GALMERIX_Localization.CurrentLanguage;
			ToolStripMenuItem _tsmi = new ToolStripMenuItem (
				GALMERIX_Localization.DefaultLanguageLanguage,
				GALMERIX_Localization.GetCurrentLocalizationCountryBitmap(GALMERIX_Localization.DefaultLanguageCode),
				(o, args) => { SelectLanguage(null); }
			);
			_tsmi_language.DropDownItems.Add(_tsmi);
			if (null == _current_language) _tsmi.Checked = true;

			foreach (var _language in GALMERIX_Localization.AvailiableLanguages) {
				// Copied into a fresh local on each pass so every lambda captures its own language
				// name.
				string _lanuage_name = _language.Name;

				ToolStripMenuItem _tsmi_language_item = new ToolStripMenuItem (
					string.Format("{0} ({1})", _language.Language, _lanuage_name),
					GALMERIX_Localization.GetCurrentLocalizationCountryBitmap(_language.Code),
					(o, args) => { SelectLanguage(_lanuage_name); }
				);

				_tsmi_language.DropDownItems.Add(_tsmi_language_item);
				if (null != _current_language && _current_language.Name == _lanuage_name) _tsmi_language_item.Checked = true;
			}
		}

		private void _tsmi_exit_Click(object sender, EventArgs e)
		{
			// Must be cleared before Close, or FormClosing would cancel the close and only hide
			// the form.
			_do_hide = false;
			Close();
		}

		private void _tsmi_remote_control_Click(object sender, EventArgs e)
		{
			_ShowRemoteControl();
		}

		private void _tsmi_file_explorer_Click(object sender, EventArgs e)
		{
			_ShowFileExplorer();
		}

		private void _tsmi_debug_console_Click(object sender, EventArgs e)
		{
			_ShowDebugConsole();
		}

		private void _btn_connection_Click(object sender, EventArgs e)
		{
			try {
				if (GALMERIX_Stream.IsConnected) {
					GALMERIX_Stream.Disconnect();
				} else {
					// Port and baud rate are saved before _Connect reads them back. int.Parse
					// throws on an empty or non-numeric baud rate, and that error reaches the same
					// message box.
					GALMERIX_Settings.DeviceSerialPort = _cb_port.Text;
					GALMERIX_Settings.DeviceSerialPortBaudRate = int.Parse(_cb_baudrate.Text);
					_Connect();
				}
			} catch (Exception exc) {
				MessageBox.Show(exc.Message, GALMERIX_Localization.GetCurrentLocalization("Connection error."));
			}
		}

		private void _btn_ping_Click(object sender, EventArgs e)
		{
			if (GALMERIX_Stream.IsConnected) {
				// Measures the round trip of a blocking Ping on the UI thread with wall-clock
				// time. A value under 1 ms shows as "0 ms".
				DateTime start = DateTime.Now;
				if (GALMERIX_Stream.Ping()) {
					// The cast truncates: 12.7 ms shows as "12 ms". A failed Ping shows a red
					// "Failed" instead.
					uint msecs = (uint)(DateTime.Now.Subtract(start).TotalMilliseconds);
					_lab_pingtime.ForeColor = SystemColors.ControlText;
					_lab_pingtime.Text = msecs.ToString("0") + " " + GALMERIX_Localization.GetCurrentLocalization("ms");
				} else {
					_lab_pingtime.ForeColor = Color.Red;
					_lab_pingtime.Text = GALMERIX_Localization.GetCurrentLocalization("Failed");
				}
			}
		}

		private void _cb_hide_main_form_on_startup_CheckedChanged(object sender, EventArgs e)
		{
			GALMERIX_Settings.HideMainFormOnStartup = _cb_hide_main_form_on_startup.Checked;
		}

		private void _btn_show_remote_control_Click(object sender, EventArgs e)
		{
			_ShowRemoteControl();
		}

		private void _btn_show_file_explorer_Click(object sender, EventArgs e)
		{
			_ShowFileExplorer();
		}

		private void _btn_show_debug_console_Click(object sender, EventArgs e)
		{
			_ShowDebugConsole();
		}

		private void _cb_show_remote_control_on_startup_CheckedChanged(object sender, EventArgs e)
		{
			GALMERIX_Settings.ShowRemoteControlOnStartup = _cb_show_remote_control_on_startup.Checked;
		}

		private void _cb_show_file_explorer_on_startup_CheckedChanged(object sender, EventArgs e)
		{
			GALMERIX_Settings.ShowFileExplorerOnStartup = _cb_show_file_explorer_on_startup.Checked;
		}

		private void _cb_show_debug_console_on_startup_CheckedChanged(object sender, EventArgs e)
		{
			// Still saved even though this checkbox is hidden in the constructor.
			GALMERIX_Settings.ShowDebugConsoleOnStartup = _cb_show_debug_console_on_startup.Checked;
		}
	}
}
