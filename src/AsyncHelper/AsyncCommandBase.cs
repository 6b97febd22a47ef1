/*
 * Runs a subclass's ProcessStart on a new thread started by Invoke, and reports how it ended
 * through exactly one of three events. ProcessEnd is raised on normal return, Cancel when Kill
 * aborted the thread, and Exception for any other throw. The _kill flag links Kill, called from
 * another thread, to the worker's catch blocks. Each event is passed to AsyncEventHelper.OnEvent
 * from the worker thread.
 */
using System;
using System.Threading;

namespace AsyncHelper
{
	public abstract class AsyncCommandBase
	{
		#region Members

		private Thread _thread;
		protected abstract void ProcessStart();
		/// <summary>
		/// Set by Kill just before Abort, so the general catch reports a throw caused by the abort
		/// as a cancel rather than an error.
		/// </summary>
		private bool _kill;
		private string _threadName = string.Empty;
		
		#endregion

		#region Public Methods

		public AsyncCommandBase()
		{

		}

		public AsyncCommandBase(string threadName)
		{
			_threadName = threadName;
		}

		public void Invoke()
		{
			// Each call starts a new thread and overwrites _thread, so Kill reaches only the most
			// recently invoked run.
			_thread = new Thread(new ThreadStart(this.InvokeAsyncProcess));
			if (_threadName.Length > 0)
				_thread.Name = _threadName;
			_thread.Start();
		}

		private void InvokeAsyncProcess()
		{
			try
			{
				this.ProcessStart();
				// Reached only if ProcessStart returns without throwing.
				this.OnProcessEnd(new EventArgs());
			}
			catch (ThreadAbortException)
			{
				_kill = false;
				this.OnCancel(new EventArgs());
			}
			catch (Exception ex)
			{
				if (_kill)
					this.OnCancel(new EventArgs());
				else
					this.OnException(new UnhandledExceptionEventArgs(ex, false));
				_kill = false;
			}	
		}

		public void Kill()
		{
			if (_thread != null && _thread.IsAlive)
			{
				_kill = true;
				_thread.Abort();
			}
		}

		#endregion

		#region Events

		public event EventHandler ProcessEnd;
		public event UnhandledExceptionEventHandler Exception;
		public event EventHandler Cancel;

		#endregion

		#region Raise Events

		public virtual void OnException(UnhandledExceptionEventArgs args)
		{
			if (this.Exception != null)
			{
				AsyncEventHelper.OnEvent(this, args, this.Exception);
			}
		}

		public virtual void OnProcessEnd(EventArgs args)
		{
			if (this.ProcessEnd != null)
			{
				AsyncEventHelper.OnEvent(this, args, this.ProcessEnd);
			}
		}

		public virtual void OnCancel(EventArgs args)
		{
			if (this.Cancel != null)
			{
				AsyncEventHelper.OnEvent(this, args, this.Cancel);
			}
		}

		#endregion
	}
}
