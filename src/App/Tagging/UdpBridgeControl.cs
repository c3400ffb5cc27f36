/*
 * Forwards received datagrams, write-ready signals and errors from the UDP base to a sink given at
 * construction, and adds the UseConnection option. It wraps the base socket open and close with
 * SocketNative.UpdateFlow calls whenever either QoS value is nonzero.
 */
using System.Net.Sockets;

namespace App.Tagging
{
	internal class UdpBridgeControl : UdpControl
	{
		private IDataSink sink;
		internal UdpBridgeControl(object sink, object owner) : base(owner)
		{
			// The cast with as leaves sink null when the object is not an IDataSink, and every
			// notification below is then dropped.
			this.sink = sink as IDataSink;
		}
		protected override string GetLocalHostName()
		{
			// With an empty name, OpenSocket leaves localAddress unset, so the socket binds to the
			// wildcard address instead of a resolved host address.
			return "";
		}
		protected override void OpenSocket()
		{
			base.OpenSocket();

			if (qosTrafficType != 0 || qosParameter != 0)
				SocketNative.UpdateFlow(null, socket, ref qosHandle, qosTrafficType, ref qosFlowId, qosParameter);
		}

		protected override void CloseSocket()
		{
			// This runs before base.CloseSocket because the base sets socket to null.
			if (qosTrafficType != 0 || qosParameter != 0)
				SocketNative.UpdateFlow(socket, null, ref qosHandle, qosTrafficType, ref qosFlowId, qosParameter);

			base.CloseSocket();
		}

		internal protected override string ProcessOption(OptionReader option)
		{
			if (option.NameIs("UseConnection"))
			{
				if (!option.IsQuery())
				{
					SetUseConnection(option.GetBool());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetUseConnection();
				}
			}
			else
			{
				return base.ProcessOption(option);
			}
		}
		//	notification functions ////////////
		public override void OnDataReceived(byte[] data, string address, int port)
		{
			// Data and write-ready events are held back while pendingError is set, but OnError
			// forwards errors regardless.
			if (this.sink != null && pendingError == null)
			{
				this.sink.OnDataReceived(data, address, port);
			}
		}
		public override void OnError(int code, string message)
		{
			if (this.sink != null)
			{
				this.sink.OnError(code, message);
			}
		}
		public override void OnWriteReady()
		{
			if (sink != null && pendingError == null)
			{
				sink.OnWriteReady();
			}
		}
	}
}
