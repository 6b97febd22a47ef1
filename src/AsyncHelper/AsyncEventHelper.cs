using System;
using System.ComponentModel;

namespace AsyncHelper
{
	public class AsyncEventHelper
	{
		/// <summary>
		/// Raises each handler of the event. A handler whose target needs it (a form) is called on
		/// that target's thread through BeginInvoke, so it runs later; others are called directly.
		/// </summary>
		public static void OnEvent(object sender, EventArgs args, Delegate eventDelegate)
		{
			foreach (Delegate handler in eventDelegate.GetInvocationList())
			{
				ISynchronizeInvoke target = handler.Target as ISynchronizeInvoke;
				if (target != null && target.InvokeRequired)
					target.BeginInvoke(handler, new object[] { sender, args });
				else
					handler.DynamicInvoke(sender, args);
			}
		}
	}
}
