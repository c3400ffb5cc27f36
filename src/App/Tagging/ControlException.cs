using System;
using System.Net.Sockets;

namespace App.Tagging
{
	/// <summary>
	/// Error of a control or key reader: a numeric code with its message.
	/// </summary>
	internal class ControlException : Exception
	{
		private int code;

		public ControlException(int code, string message) : base(message)
		{
			this.code = code;
		}

		/// <summary>
		/// Wraps any exception; the code comes from a ControlException or SocketException, else 0.
		/// </summary>
		public ControlException(Exception e) : base(e.Message, e)
		{
			if (e is ControlException)
			{
				this.code = ((ControlException)e).GetCode();
			}
			else if (e is SocketException)
			{
				this.code = ((SocketException)e).ErrorCode;
			}
		}

		internal int GetCode()
		{
			return this.code;
		}
	}
}
