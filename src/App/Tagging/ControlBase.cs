using System;
using System.Threading;

namespace App.Tagging
{
	/// <summary>
	/// Lock, pending asynchronous error and settings shared by the controls.
	/// </summary>
	internal class ControlBase
	{
		/// <summary>
		/// Lock and monitor of the control.
		/// </summary>
		internal readonly object syncRoot = new object();

		/// <summary>
		/// Error left by an asynchronous callback, thrown by the next wait.
		/// </summary>
		internal ControlException pendingError = null;

		protected object owner;

		private bool absoluteTimeout = false;

		private long bytesTransferred = 0;

		internal ControlBase(object owner)
		{
			this.owner = owner;
		}

		public virtual void ReleaseResources(bool disposing)
		{
		}

		internal virtual void ResetConnection()
		{
		}

		/// <summary>
		/// Handles one "Name=Value" or "Name" setting; the base knows none.
		/// </summary>
		protected internal virtual string ProcessOption(OptionReader option)
		{
			throw new ControlException(191, "Unknown setting: " + option.Name);
		}

		public virtual void OnError(int code, string message)
		{
		}

		internal void SetAbsoluteTimeout(bool value)
		{
			this.absoluteTimeout = value;
		}

		internal bool GetAbsoluteTimeout()
		{
			return this.absoluteTimeout;
		}

		/// <summary>
		/// Called before a wait: clears a pending error.
		/// </summary>
		internal void ClearPendingError()
		{
			this.pendingError = null;
		}

		/// <summary>
		/// Waits up to ms on the lock, then throws the error that a callback left.
		/// </summary>
		internal void WaitForSignal(int ms)
		{
			lock (this.syncRoot)
			{
				if (this.pendingError == null)
				{
					Monitor.Wait(this.syncRoot, ms);
				}
				ControlException error = this.pendingError;
				if (error != null)
				{
					this.pendingError = null;
					throw error;
				}
			}
		}

		/// <summary>
		/// Notes n bytes sent or received.
		/// </summary>
		internal void CountBytes(int n)
		{
			this.bytesTransferred += n;
		}
	}
}
