using System;
using System.IO;
using System.Text;
using System.Threading;
using App.Tagging;
using Xunit;

namespace ConnectorUI.Tests
{
	public class UdpControlTests
	{
		/// <summary>
		/// Records the last datagram and its sender and then sets Received, so the test thread can
		/// wait with a timeout; errors and write-ready events are ignored.
		/// </summary>
		internal sealed class Sink : IDataSink
		{
			public readonly ManualResetEvent Received = new ManualResetEvent(false);
			public byte[] Data;
			public string Address;
			public int Port;

			public void OnDataReceived(byte[] data, string address, int port)
			{
				Data = data;
				Address = address;
				Port = port;
				Received.Set();
			}

			public void OnError(int code, string message) { }

			public void OnWriteReady() { }
		}

		/// <summary>
		/// Binds to loopback before activating. No local port is set here, and the chosen port is
		/// read back later with GetLocalPort.
		/// </summary>
		static UdpBridgeControl Open(object sink)
		{
			var control = new UdpBridgeControl(sink, null);
			control.SetLocalHost("127.0.0.1");
			control.SetActive(true);
			return control;
		}

		/// <summary>
		/// A name=value pair sets an option and a bare name reads it; setting returns an empty
		/// string.
		/// </summary>
		static string Option(UdpControl control, string setting)
		{
			return control.ProcessOption(new OptionReader(setting));
		}

		[Fact]
		public void DatagramReachesTheOtherControlsSink()
		{
			var sink = new Sink();
			var receiver = Open(sink);
			var sender = Open(null);
			try
			{
				sender.SetRemoteHost("127.0.0.1");
				sender.SetRemotePort(receiver.GetLocalPort());
				sender.SendData(Encoding.ASCII.GetBytes("log line"));
				Assert.True(sink.Received.WaitOne(5000));
				Assert.Equal("log line", Encoding.ASCII.GetString(sink.Data));
				Assert.Equal("127.0.0.1", sink.Address);
				// The reported port equals the sender's bound local port, so the sink sees the
				// real source.
				Assert.Equal(sender.GetLocalPort(), sink.Port);
			}
			finally
			{
				sender.SetActive(false);
				receiver.SetActive(false);
			}
		}

		[Fact]
		public void OptionsSetAndAnswerAsText()
		{
			var control = new UdpBridgeControl(null, null);
			Assert.Equal("", Option(control, "MaxPacketSize=2048"));
			// Option names match regardless of case.
			Assert.Equal("2048", Option(control, "maxpacketsize"));
			Option(control, "LocalPort=0");
			Assert.Equal("0", Option(control, "LocalPort"));
			Option(control, "UseConnection=true");
			Assert.Equal("True", Option(control, "UseConnection"));
			Option(control, "QOSTrafficType=Voice");
			// A traffic type may be given by name or by number, and Voice reads back as 4.
			Assert.Equal("4", Option(control, "QOSTrafficType"));
			Option(control, "QOSTrafficType=3");
			Assert.Equal("3", Option(control, "QOSTrafficType"));
			Assert.Throws<ControlException>(() => Option(control, "NoSuchSetting=1"));
		}

		[Fact]
		public void ActiveControlRefusesChangesAndASecondActivation()
		{
			var control = Open(null);
			try
			{
				// While active, changing the packet size, changing the local port and activating
				// again each fail with their own code.
				Assert.Equal(112, Assert.Throws<ControlException>(() => Option(control, "MaxPacketSize=10")).GetCode());
				Assert.Equal(106, Assert.Throws<ControlException>(() => Option(control, "LocalPort=1")).GetCode());
				Assert.Equal(104, Assert.Throws<ControlException>(() => control.SetActive(true)).GetCode());
			}
			finally
			{
				control.SetActive(false);
			}
			Assert.False(control.IsActive());

			var connected = new UdpBridgeControl(null, null);
			// With UseConnection on and only a remote host set, activation fails with code 116 and
			// leaves the control inactive.
			Option(connected, "UseConnection=true");
			connected.SetRemoteHost("127.0.0.1");
			Assert.Equal(116, Assert.Throws<ControlException>(() => connected.SetActive(true)).GetCode());
			Assert.False(connected.IsActive());
		}

		[Fact]
		public void SafeFileWriterCreatesEmptiesAndAppends()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
			try
			{
				File.WriteAllText(path, "old");
				// The one-argument constructor empties the existing file, so "old" is replaced by
				// AB; the append flag keeps the content and adds C, giving ABC.
				var writer = new SafeFileWriter(path);
				writer.stream.Write(new byte[] { 65, 66 }, 0, 2);
				writer.stream.Dispose();
				writer = new SafeFileWriter(path, true);
				writer.stream.WriteByte(67);
				writer.stream.Dispose();
				Assert.Equal("ABC", File.ReadAllText(path));
			}
			finally
			{
				File.Delete(path);
			}
			// A path under a nonexistent directory fails with an IOException that wraps the
			// underlying error.
			var e = Assert.Throws<IOException>(() => new SafeFileWriter(Path.Combine(path, "no", "such", "dir")));
			Assert.NotNull(e.InnerException);
		}
	}
}
