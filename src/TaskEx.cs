using System;
using System.Threading.Tasks;

namespace BrineVex
{
	public static class TaskEx
	{
		public static Task Run(Action action)
		{
			return Task.Run(action);
		}
	}
}
