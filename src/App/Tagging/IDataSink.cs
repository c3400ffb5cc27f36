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
		void m(byte[] data, string address, int port);

		void m(int code, string message);

		/// <summary>
		/// Sending is possible again.
		/// </summary>
		void m();
	}
}
