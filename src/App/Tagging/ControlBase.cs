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
		internal readonly object re = new object();

		/// <summary>
		/// Error left by an asynchronous callback, thrown by the next wait.
		/// </summary>
		internal ControlException qy = null;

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

		internal void h(bool value)
		{
			this.absoluteTimeout = value;
		}

		internal bool wu()
		{
			return this.absoluteTimeout;
		}

		/// <summary>
		/// Called before a wait: clears a pending error.
		/// </summary>
		internal void ws()
		{
			this.qy = null;
		}

		/// <summary>
		/// Waits up to ms on the lock, then throws the error that a callback left.
		/// </summary>
		internal void wm(int ms)
		{
			lock (this.re)
			{
				if (this.qy == null)
				{
					Monitor.Wait(this.re, ms);
				}
				ControlException error = this.qy;
				if (error != null)
				{
					this.qy = null;
					throw error;
				}
			}
		}

		/// <summary>
		/// Notes n bytes sent or received.
		/// </summary>
		internal void z(int n)
		{
			this.bytesTransferred += n;
		}
	}
}
