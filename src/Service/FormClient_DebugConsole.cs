using System;
using System.Windows.Forms;

using BrineVex.DebugConsole;
using BrineVex.Stream;

namespace BrineVex.Service
{
	/// <summary>
	/// Shows the program's log and the terminal's debug output, and sends a typed line to the
	/// terminal's console.
	/// </summary>
	public partial class FormClient_DebugConsole : FormClient
	{
		public FormClient_DebugConsole()
		{
			InitializeComponent();
			ApplyLocalization();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Lines come from any thread, so each new one reaches the text box through
			// BeginInvoke, after the lines logged before.
			string[] lines = GALMERIX_DebugConsole.Listen(
				line => PostToWindow(() => _tb_log.AppendText(line + Environment.NewLine)),
				() => PostToWindow(() => _tb_log.Clear()));
			_tb_log.Text = lines.Length > 0 ? string.Join(Environment.NewLine, lines) + Environment.NewLine : string.Empty;
		}

		public static FormClient_DebugConsole GetSingletonHandler()
		{
			return GetSingleton<FormClient_DebugConsole>();
		}

		public override void ApplyLocalization()
		{
			base.ApplyLocalization();
			Text = GALMERIX_Localization.GetCurrentLocalization("Debug console");
		}

		private void _tb_command_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter)
				return;
			e.SuppressKeyPress = true;

			string command = _tb_command.Text;
			if (command.Length == 0)
				return;
			_tb_command.Clear();
			try {
				GALMERIX_Stream.ChannelAsync.SendPackage(
					new GALMERIX_Stream.CPackage(GALMERIX_Stream.EID.REQ, GALMERIX_Stream.EDirection.OUT,
						GALMERIX_Stream.ECommand.ASYNCDC_CONSOLE_COMMAND, GALMERIX_Stream.Encoding.GetBytes(command)),
					GALMERIX_Stream.TaskName);
			} catch (GALMERIX_Stream.CCommunicationException) {
				// The exception has logged its message, which the log shows.
			}
		}
	}
}
