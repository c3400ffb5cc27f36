namespace App.Tagging
{
	/// <summary>
	/// Receives what a UdpBridgeControl reports.
	/// </summary>
	internal interface IDataSink
	{
		/// <summary>
		/// A datagram arrived from address and port.
		/// </summary>
		void OnDataReceived(byte[] data, string address, int port);

		void OnError(int code, string message);

		/// <summary>
		/// Sending is possible again.
		/// </summary>
		void OnWriteReady();
	}
}
