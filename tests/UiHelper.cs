using System;
using System.Reflection;
using System.Windows.Forms;

namespace BrineVex.Tests
{
	/// <summary>Does on a window's own thread what a user's input would make it do.</summary>
	public static class UiHelper
	{
		public static T On<T>(Control control, Func<T> func)
		{
			return (T)control.Invoke(func);
		}

		public static void Call(Control control, string handler, params object[] args)
		{
			MethodInfo method = control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
			control.Invoke((Action)(() => method.Invoke(control, args)));
		}

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}
	}
}
