using System;
using System.Threading.Tasks;

namespace BrineVex
{
	public static class TaskEx
	{
		private static Task _task_last = Task.FromResult(0);
		private static object _mutex_task_last = new object();

		/// <summary>
		/// Starts the action as a task that runs after the one started before it, so events
		/// raised this way reach their handlers in the order they were raised.
		/// </summary>
		public static Task Run(Action action)
		{
			lock (_mutex_task_last) {
				return _task_last = _task_last.ContinueWith(task => action());
			}
		}
	}
}
