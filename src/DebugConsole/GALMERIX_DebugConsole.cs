using System;
using System.Collections.Generic;

using BrineVex.Stream;

namespace BrineVex.DebugConsole
{
	/// <summary>
	/// The program's log: every line (time, task, text) is kept for the debug console window,
	/// which gets the lines logged before it opened and each new one as it comes.
	/// </summary>
	public static class GALMERIX_DebugConsole
	{
		public static readonly string TaskNameDevice = "_devTerminal";

		private static List<string> _lines = new List<string>();
		private static Action<string> _event_line;
		private static Action _event_flush;

		/// <summary>
		/// Formats with the args; without args the text is kept as it is, since callers pass
		/// finished text that may hold braces.
		/// </summary>
		public static void DBG(string task_name, string format, params object[] args)
		{
			string text = (args != null && args.Length > 0) ? string.Format(format, args) : format;
			string line = string.Format("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, task_name, text);
			Action<string> event_line;
			lock (_lines) {
				_lines.Add(line);
				event_line = _event_line;
			}
			if (event_line != null)
				event_line(line);
		}

		/// <summary>
		/// Returns the lines kept so far and, in the same step, starts handing each new line and
		/// each flush to the given handlers, so no line is missed or given twice.
		/// </summary>
		public static string[] Listen(Action<string> on_line, Action on_flush)
		{
			lock (_lines) {
				_event_line += on_line;
				_event_flush += on_flush;
				return _lines.ToArray();
			}
		}

		public static void Flush()
		{
			Action event_flush;
			lock (_lines) {
				_lines.Clear();
				event_flush = _event_flush;
			}
			if (event_flush != null)
				event_flush();
		}

		/// <summary>
		/// The terminal's debug output: DBG_MESSAGE lines are logged under the device's task
		/// name, DBG_FLUSH drops what was logged before.
		/// </summary>
		public static void RegisterDeviceHandlers()
		{
			GALMERIX_Stream.ChannelAsync.RegisterHandler(GALMERIX_Stream.ECommand.ASYNCDC_DBG_MESSAGE,
				(id, data) => DBG(TaskNameDevice, GALMERIX_Stream.Encoding.GetString(data)));
			GALMERIX_Stream.ChannelAsync.RegisterHandler(GALMERIX_Stream.ECommand.ASYNCDC_DBG_FLUSH,
				(id, data) => Flush());
		}
	}
}
