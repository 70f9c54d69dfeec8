using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace BrineVex
{
	/// <summary>
	/// Base of every window of the program. Each window may run on its own UI thread, so
	/// everything done to another window goes through its BeginInvoke.
	/// </summary>
	public class FormClient : Form
	{
		private static List<FormClient> _forms = new List<FormClient>();
		private static Dictionary<Type, FormClient> _singletons = new Dictionary<Type, FormClient>();

		private bool _is_singleton;

		public FormClient()
		{
			HandleCreated   += delegate { lock (_forms) _forms.Add(this); };
			HandleDestroyed += delegate { lock (_forms) _forms.Remove(this); };
		}

		public virtual void ApplyLocalization()
		{
		}

		/// <summary>
		/// Runs the action on this window's thread, from any thread; nothing once the window is gone.
		/// </summary>
		protected void PostToWindow(Action action)
		{
			try {
				BeginInvoke(action);
			} catch (InvalidOperationException) { }
		}

		/// <summary>
		/// Every open window applies the current language again, each on its own thread.
		/// </summary>
		public static void ApplyLocalizationToAll()
		{
			FormClient[] forms;
			lock (_forms) forms = _forms.ToArray();

			foreach (FormClient form in forms)
				form.PostToWindow(form.ApplyLocalization);
		}

		/// <summary>
		/// Returns the one window of type T. The first call creates it on its own UI thread with
		/// its handle made, so the caller can BeginInvoke on it at once. Closing it by the user
		/// only hides it.
		/// </summary>
		protected static T GetSingleton<T>() where T : FormClient, new()
		{
			lock (_singletons) {
				FormClient form;
				if (!_singletons.TryGetValue(typeof(T), out form)) {
					Exception exception = null;
					using (ManualResetEvent _event_created = new ManualResetEvent(false)) {
						Thread thread = new Thread(() => {
							try {
								T _form_new = new T();
								_form_new._is_singleton = true;
								_form_new.CreateHandle();
								form = _form_new;
							} catch (Exception exc) {
								exception = exc;
							}
							_event_created.Set();
							if (exception == null)
								Application.Run();
						});
						thread.SetApartmentState(ApartmentState.STA);
						thread.IsBackground = true;
						thread.Start();
						_event_created.WaitOne();
					}
					// A window that could not be made fails the caller instead of leaving it waiting.
					if (exception != null)
						ExceptionDispatchInfo.Capture(exception).Throw();
					_singletons[typeof(T)] = form;
				}
				return (T)form;
			}
		}

		/// <summary>
		/// Mono's NotifyIcon does not join the container it is created with, so disposing the
		/// container leaves the tray icon to its finalizer, which hangs or fails at exit once the
		/// display is closed. Each tray icon of the window is disposed here with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
					NotifyIcon notify_icon = field.GetValue(this) as NotifyIcon;
					if (notify_icon != null)
						notify_icon.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (_is_singleton && e.CloseReason == CloseReason.UserClosing) {
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
