/*
 * Wraps a nonblocking UDP socket whose settings are kept in fields while inactive and pushed onto
 * the socket when SetActive opens it. OpenSocket creates and binds the socket, or adopts one given
 * through SocketHandle. It then applies buffers, type-of-service, time-to-live and broadcast, and
 * starts a receive loop in which BeginReceive and OnReceiveCompleted re-arm each other and pass
 * each datagram to the virtual OnDataReceived. Host names are resolved through Dns callbacks while
 * the setter loops, and resolveRequestId makes stale results no-ops. Sends are gated by canSend,
 * with a thread-pool retry when the socket would block. Most state is guarded by syncRoot, and
 * callbacks compare their socket with the current one so that a closed socket's completions are
 * ignored.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace App.Tagging
{
	/// <summary>
	/// This is not a control, but a base class.
	/// </summary>
	internal class UdpControl : ControlBase
	{
		internal UdpControl(object owner) : base(owner)
		{
			hostResolvedCallback = new AsyncCallback(OnHostResolved);
			remoteResolvedCallback = new AsyncCallback(OnRemoteResolved);
			receiveCallback = new AsyncCallback(OnReceiveCompleted);
			writeRetryCallback = new WaitCallback(RetryWrite);
		}

		public override void ReleaseResources(bool disposing)
		{
			base.ReleaseResources(disposing);
			if (qosHandle != IntPtr.Zero)
			{
				SocketNative.CloseHandle(ref qosHandle);
			}
		}
		/// <summary>
		/// This is the receive size per datagram. OpenSocket reallocates receiveBuffer to this
		/// length, so SetMaxPacketSize refuses changes while active.
		/// </summary>
		private int maxPacketSize = 4096;
		private byte[] receiveBuffer = new byte[4096];
		private string remoteHost = "";
		private int remotePort = 0;
		private string localHost = "";
		private int localPort = 0;
		private bool active = false;
		/// <summary>
		/// On an OS whose major version is below 6 the default is 65536. Otherwise it is 0, which
		/// ApplySocketBuffers skips because only sizes above 2048 are applied, so the system
		/// default stays.
		/// </summary>
		private int inBufferSize = (Environment.OSVersion.Version.Major < 6) ? 65536 : 0;
		private int outBufferSize = (Environment.OSVersion.Version.Major < 6) ? 65536 : 0;
		private bool receiveEnabled = true;
		private bool useConnection = false;
		private bool dontRoute = false;
		protected bool useIPv6 = false;
		/// <summary>
		/// Send gate: it is false while a send is running, after a would-block until RetryWrite
		/// finds the socket writable, and while no socket is open.
		/// </summary>
		private bool canSend = false;
		protected int timeToLive = 0;
		private bool shareLocalPort = false;
		protected int qosFlags = 0;
		protected short qosTrafficType = 0;
		protected int qosParameter = 0;
		protected IntPtr qosHandle = IntPtr.Zero;
		protected int qosFlowId = 0;
		private AsyncCallback hostResolvedCallback = null;
		private AsyncCallback remoteResolvedCallback = null;
		private AsyncCallback receiveCallback = null;
		private WaitCallback writeRetryCallback = null;
		/// <summary>
		/// Incremented on every host change. Each Dns request carries the current value as its
		/// state, and callbacks holding an older value return without touching any field.
		/// </summary>
		private int resolveRequestId = 0;
		protected Socket socket = null;
		protected IPAddress localAddress = null;
		protected EndPoint localEndPoint = null;
		protected IPAddress remoteAddress = null;
		protected EndPoint remoteEndPoint = null;
		protected EndPoint receiveEndPoint = null;
		private IPAddress destinationAddress = null;
		/// <summary>
		/// AddressFamily.Unknown is -1, so GetAddressFamily falls back to useIPv6 until the
		/// AddressFamily option sets a value of 0 or more.
		/// </summary>
		private AddressFamily addressFamily = AddressFamily.Unknown;
		private bool capturePacketInfo = false;
		/// <summary>
		/// Each branch either stores a value or answers a query. Set branches that do not return
		/// fall through to the shared return at the end, and unknown names go to the base.
		/// </summary>
		internal protected override string ProcessOption(OptionReader option)
		{
			if (option.NameIs("MaxPacketSize"))
			{
				if (!option.IsQuery())
				{
					SetMaxPacketSize(option.GetInt());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetMaxPacketSize();
				}
			}
			else if (option.NameIs("InBufferSize"))
			{
				if (!option.IsQuery())
				{
					SetInBufferSize(option.GetInt());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetInBufferSize();
				}
			}
			else if (option.NameIs("OutBufferSize"))
			{
				if (!option.IsQuery())
				{
					SetOutBufferSize(option.GetInt());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetOutBufferSize();
				}
			}
			else if (option.NameIs("AbsoluteTimeout"))
			{
				if (!option.IsQuery())
				{
					SetAbsoluteTimeout(option.GetBool());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetAbsoluteTimeout();
				}
			}
			else if (option.NameIs("TimeToLive"))
			{
				if (option.IsQuery())
				{
					return CommonStrings.ql + GetTimeToLive();
				}
				else
				{
					SetTimeToLive(option.GetInt());
				}
			}
			else if (option.NameIs("QOSFlags"))
			{
				if (!option.IsQuery())
				{
					SetQosFlags(option.GetInt());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetQosFlags();
				}
			}
			else if (option.NameIs("ShareLocalPort"))
			{
				if (!option.IsQuery())
				{
					SetShareLocalPort(option.GetBool());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetShareLocalPort();
				}
			}
			else if (option.NameIs("SocketHandle"))
			{
				if (!option.IsQuery())
				{
					AttachSocket(option.GetValue());
					return CommonStrings.ql;
				}
				else
				{
					return CommonStrings.ql + GetSocket();
				}
			}
			else if (option.NameIs("UseIPv6"))
			{
				if (option.IsQuery())
				{
					return CommonStrings.ql + useIPv6.ToString();
				}
				else
				{
					useIPv6 = option.GetBool();
				}
			}
			else if (option.NameIs("QOSTrafficType"))
			{
				if (option.IsQuery())
				{
					// Unlike most queries, this answer and the CaptureIPPacketInfo answer carry no
					// CommonStrings.ql prefix.
					return "" + qosTrafficType;
				}
				else
				{
					// Names match case-insensitively to 0 through 5, and any other text is read as
					// a number and cast to short. For example, "audiovideo" gives 3 and "7" gives
					// 7.
					if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "BestEffort"))
						qosTrafficType = 0;
					else if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "Background"))
						qosTrafficType = 1;
					else if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "ExcellentEffort"))
						qosTrafficType = 2;
					else if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "AudioVideo"))
						qosTrafficType = 3;
					else if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "Voice"))
						qosTrafficType = 4;
					else if (ArrayHelper.EqualsIgnoreCase(option.GetValue(), "Control"))
						qosTrafficType = 5;
					else
						qosTrafficType = (short)option.GetInt();
				}
			}
			else if (option.NameIs("CaptureIPPacketInfo"))
			{
				if (option.IsQuery())
				{
					return capturePacketInfo.ToString();
				}
				else
				{
					capturePacketInfo = option.GetBool();
				}
			}
			else if (option.NameIs("DestinationAddress"))
			{
				if (option.IsQuery())
				{
					// This branch is query-only, so a set request falls through to the shared
					// return. The value is the datagram destination recorded by OnReceiveCompleted
					// while CaptureIPPacketInfo is on.
					return (destinationAddress == null) ? "" : destinationAddress.ToString();
				}
			}
			else if (option.NameIs(""))
			{
				if (option.IsQuery())
				{
					return CommonStrings.ql + qosParameter;
				}
				else
				{
					qosParameter = option.GetInt();
				}
			}
			else if (option.NameIs("LocalHost"))
			{
				if (option.IsQuery())
				{
					return GetLocalHost();
				}
				else
				{
					SetLocalHost(option.GetValue());
				}
			}
			else if (option.NameIs("LocalPort"))
			{
				if (option.IsQuery())
				{
					return CommonStrings.ql + GetLocalPort();
				}
				else
				{
					SetLocalPort(option.GetInt());
				}
			}
			else if (option.NameIs("AddressFamily"))
			{
				if (option.IsQuery())
				{
					return CommonStrings.ql + (int)addressFamily;
				}
				else
				{
					addressFamily = (AddressFamily)option.GetInt();
				}
			}
			else
			{
				return base.ProcessOption(option);
			}

			return CommonStrings.ql;
		}
		/// <summary>
		/// An open socket is closed first. The attached one is then used by the next OpenSocket,
		/// which keeps it and reads its endpoints instead of creating and binding a new one.
		/// </summary>
		internal void AttachSocket(object handle)
		{
			lock (syncRoot)
			{
				if (active)
				{
					CloseSocket();
				}

				socket = (Socket)handle;
			}
		}
		internal object GetSocket()
		{
			return socket;
		}
		/// <summary>
		/// While active, the cached value is refreshed from the socket. A failed read is ignored,
		/// and the cached value is returned.
		/// </summary>
		internal virtual int GetTimeToLive()
		{
			if (active)
			{
				try
				{
					timeToLive = (int)socket.GetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.IpTimeToLive);
				}
				catch
				{
				}
			}
			return timeToLive;
		}
		internal virtual void SetTimeToLive(int value)
		{
			// Out-of-range input is clamped, so -1 and 300 both store 255. The socket is touched
			// only while active and for a nonzero value, and a failure there becomes
			// ControlException 700.
			timeToLive = (value >= 0 && value <= 255) ? value : 255; // must not be more than 0xFF/255
			if (active && value != 0)
			{
				try
				{
					socket.SetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.IpTimeToLive, value);
				}
				catch (Exception e)
				{
					throw new ControlException(700, "Cold not set TimetoLive: " + e.Message);
				}
			}
		}
		/// <summary>
		/// Like GetTimeToLive, this reads the socket's type-of-service while active and keeps the
		/// cached value if the read fails.
		/// </summary>
		internal int GetQosFlags()
		{
			if (active)
			{
				try
				{
					qosFlags = (int)socket.GetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
				}
				catch
				{
				}
			}
			return qosFlags;
		}
		internal void SetQosFlags(int flags)
		{
			qosFlags = flags;
			if (active)
			{
				try
				{
					socket.SetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, flags);
				}
				catch (Exception e)
				{
					throw new ControlException(700, "Could not set QOSFlags: " + e.Message);
				}
			}
		}
		/// <summary>
		/// Closing sets socket to null, so pending receive and retry callbacks see a different
		/// socket and stop.
		/// </summary>
		internal override void ResetConnection()
		{
			lock (syncRoot)
			{
				base.ResetConnection();
				CloseSocket();
			}
		}
		/// <summary>
		/// OpenSocket runs before active is assigned, so a failed open throws and leaves active
		/// unchanged. Activating twice throws 104, and deactivating an inactive control only stores
		/// false.
		/// </summary>
		internal void SetActive(bool value)
		{
			lock (syncRoot)
			{
				if (value)
				{
					if (IsActive())
					{
						throw new ControlException(104, "Control is already Active.");
					}
					else
					{
						OpenSocket();
					}
				}
				else
				{
					if (IsActive())
					{
						CloseSocket();
					}
				}
				active = value;
			}
		}
		internal virtual bool IsActive()
		{
			lock (syncRoot)
			{
				return active;
			}
		}
		/// <summary>
		/// Pushes the stored settings onto a newly bound socket. When the socket rejects a setting,
		/// the field is replaced by the socket's current value, so the fields then report what is
		/// in effect. If reading that value back also fails, the field keeps its old value.
		/// </summary>
		protected virtual void ApplySocketBuffers()
		{
			try
			{
				if (inBufferSize > 2048)
				{
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, inBufferSize);
				}
			}
			catch
			{
				try
				{
					inBufferSize = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
				}
				catch
				{
				}
			}
			try
			{
				if (outBufferSize > 2048)
				{
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, outBufferSize);
				}
			}
			catch
			{
				try
				{
					outBufferSize = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
				}
				catch
				{
				}
			}
			try
			{
				if (dontRoute)
				{
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, dontRoute ? 1 : 0);
				}
			}
			catch
			{
				try
				{
					dontRoute = (bool)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute);
				}
				catch
				{
				}
			}
			try
			{
				socket.SetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, qosFlags);
			}
			catch
			{
				try
				{
					qosFlags = (int)socket.GetSocketOption(useIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
				}
				catch
				{
				}
			}
			try
			{
				// When reached from SetActive, active is still false, so this call only re-clamps
				// timeToLive and does not touch the socket.
				SetTimeToLive(timeToLive);
			}
			catch
			{
				timeToLive = GetTimeToLive();
			}
			// SO_BROADCAST is switched to match whether remoteAddress is IPAddress.Broadcast,
			// which SetRemoteHost assigns for 255.255.255.255.
			bool broadcast = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) != 0;
			if (broadcast != IsBroadcastAddress())
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, IsBroadcastAddress() ? 1 : 0);
		}

		protected virtual bool PreferLinkLocal()
		{
			return false;
		}
		/// <summary>
		/// With a remote scope id, this returns the local address in the same scope. Otherwise it
		/// returns the first address whose text starts with f, skipping forms ending in ::1, forms
		/// containing ::1%, and fe80::5efe addresses. For example, from ::1, fe80::5efe:a00:1 and
		/// fe80::a%4 it picks fe80::a%4. No match throws 118.
		/// </summary>
		protected IPAddress FindLinkLocalAddress()
		{
			long key = (remoteAddress == null) ? 0L : remoteAddress.ScopeId;
			ArrayList list = AddressFinder.GetAddresses(useIPv6);
			if (key > 0L)
			{
				for (int i = 0; i < list.Count; i++)
				{
					IPAddress ipaddress = (IPAddress)list[i];
					if (key == ipaddress.ScopeId)
					{
						return ipaddress;
					}
				}
			}
			else
			{
				for (int i = 0; i < list.Count; i++)
				{
					IPAddress ipaddress = (IPAddress)list[i];
					string addr = ipaddress.ToString();
					if (addr.StartsWith("f") == false)
						continue;

					if (addr.EndsWith("::1") || addr.IndexOf("::1%") > -1)
						continue;
					if (addr.StartsWith("fe80::5efe"))
						continue; //discard ISATAP interface - it causes failure if chosen.
					return ipaddress;
				}
			}

			throw new ControlException(118, "Could not find a valid IPv6 link local address.");
		}
		protected virtual bool CanBroadcast()
		{
			return true;
		}
		protected bool IsBroadcastAddress()
		{
			return remoteAddress == IPAddress.Broadcast;
		}
		/// <summary>
		/// Builds remoteEndPoint on demand from remoteAddress and remotePort. The remote setters
		/// null it, so the next send or connect rebuilds it. It throws 102 without an address and
		/// 116 for port 0.
		/// </summary>
		protected virtual void ValidateRemoteEndPoint()
		{
			if (remoteEndPoint == null)
			{
				if (remoteAddress == null)
				{
					throw new ControlException(102, "The RemoteHost address is invalid.");
				}
				else
				{
					if (remotePort == 0)
					{
						throw new ControlException(116, "RemotePort can't be zero. Please specify a valid service port number.");
					}
					else
					{
						remoteEndPoint = new IPEndPoint(remoteAddress, remotePort);
					}
				}
			}
		}
		/// <summary>
		/// With IPv6 the empty name makes OpenSocket bind to IPv6Any or a link-local address.
		/// Otherwise the machine name is resolved by SetLocalHost.
		/// </summary>
		protected virtual string GetLocalHostName()
		{
			if (useIPv6)
			{
				return "";
			}

			return Dns.GetHostName();
		}
		protected virtual AddressFamily GetAddressFamily()
		{
			if ((int)addressFamily >= 0)
				return addressFamily;
			else if (useIPv6)
			{
				return AddressFamily.InterNetworkV6;
			}
			else
			{
				return AddressFamily.InterNetwork;
			}
		}
		protected virtual SocketType GetSocketType()
		{
			return SocketType.Dgram;
		}
		protected virtual ProtocolType GetProtocolType()
		{
			return ProtocolType.Udp;
		}
		protected virtual void OpenSocket()
		{
			try
			{
				if (socket == null)
				{
					socket = new Socket(GetAddressFamily(), GetSocketType(), GetProtocolType());
					// Set either way: some runtimes share the address unless told not to.
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, shareLocalPort ? 1 : 0);

					// Without a configured host, the default name goes through SetLocalHost. An
					// empty name leaves localAddress null, and the wildcard branch below applies.
					if (localAddress == null && localHost.Length == 0)
					{
						SetLocalHost(GetLocalHostName());
					}
					if (localAddress == null)
					{
						if (useIPv6)
						{
							if (PreferLinkLocal())
							{
								localAddress = FindLinkLocalAddress();
							}
							else
							{
								localAddress = IPAddress.IPv6Any;
							}
						}
						else
						{
							localAddress = IPAddress.Any;
						}
					}
					localEndPoint = new IPEndPoint(localAddress, localPort);
					socket.Bind(localEndPoint);
					ApplySocketBuffers();

					// Connecting needs a complete remote endpoint. While active and connected,
					// SetRemoteHost and SetRemotePort refuse changes.
					if (useConnection)
					{
						ValidateRemoteEndPoint();
						socket.Connect(remoteEndPoint);
					}
				}
				else
				{
					// An attached socket is used as it is, with no bind, buffer settings or
					// connect. Only its endpoints are read.
					localEndPoint = socket.LocalEndPoint;
					remoteEndPoint = socket.RemoteEndPoint;
				}

				socket.Blocking = false;
				receiveEndPoint = null;
				// A new buffer of maxPacketSize matches the count passed to every receive call.
				// canSend is enabled only after the receive loop has started.
				receiveBuffer = new byte[maxPacketSize];
				BeginReceive();
				canSend = true;
			}
			catch (Exception e)
			{
				// Any failure closes the socket, so the next open creates a new one, and the error
				// is raised as a ControlException.
				CloseSocket();
				throw new ControlException(e);
			}
		}
		/// <summary>
		/// Shutdown and close errors are swallowed so the fields are still reset. A null socket
		/// makes completions that hold the old socket return early.
		/// </summary>
		protected virtual void CloseSocket()
		{
			if (socket != null)
			{
				try
				{
					socket.Shutdown(SocketShutdown.Both);
				}
				catch
				{
				}
				try
				{
					socket.Close();
				}
				catch
				{
				}
			}
			socket = null;
			canSend = false;
		}
		internal void SetUseConnection(bool value)
		{
			lock (syncRoot)
			{
				if (active)
				{
					throw new ControlException(117, "Cannot change the property while control is Active.");
				}
				else
				{
					useConnection = value;
				}
			}
		}
		internal bool GetUseConnection()
		{
			return useConnection;
		}
		internal void SetMaxPacketSize(int size)
		{
			lock (syncRoot)
			{
				if (active)
				{
					throw new ControlException(112, "Cannot change the MaxPacketSize while control is Active.");
				}
				else
				{
					maxPacketSize = size;
				}
			}
		}
		internal int GetMaxPacketSize()
		{
			return maxPacketSize;
		}
		/// <summary>
		/// Only one send runs at a time: canSend is cleared on entry and restored in finally. The
		/// exception is a would-block that queued RetryWrite, which then sets canSend back itself.
		/// Both a would-block and a call while busy throw 135. Null or empty data returns without
		/// sending.
		/// </summary>
		internal virtual void SendBytes(byte[] data, int offset, int count)
		{
			if (data == null || count == 0)
				return;
			lock (syncRoot)
			{
				if (canSend == false)
				{
					throw new ControlException(135, "Operation would block.");
				}

				bool retryQueued = false;
				try
				{
					canSend = false;
					if (active == false)
					{
						throw new ControlException(109, "Control must be Active for this operation.");
					}

					ValidateRemoteEndPoint();

					try
					{
						socket.SendTo(data, offset, count, SocketFlags.None, remoteEndPoint);
						CountBytes(count);
					}
					catch (Exception e)
					{
						if (e is SocketException && ((SocketException)e).ErrorCode == (int)SocketError.WouldBlock)
						{
							// The socket goes in as state so the retry can tell whether the socket
							// was closed or replaced in the meantime.
							ThreadPool.QueueUserWorkItem(writeRetryCallback, socket);
							retryQueued = true;
							throw new ControlException(135, "Operation would block.");
						}
						else
						{
							throw new ControlException(e);
						}
					}
				}
				finally
				{
					canSend = retryQueued == false;
				}
			}
		}
		//	reattempt processing thread for nonblocking send ////////////
		private void RetryWrite(object state)
		{
			if (!(socket != null && (Socket)state == socket))
				return;
			while (canSend == false)
			{
				try
				{
					canSend = socket.Poll(10000, SelectMode.SelectWrite);
					WaitForSignal(1);
				}
				catch (Exception)
				{
				}
			}
			lock (syncRoot)
			{
				if ((Socket)state != socket)
					return;
				canSend = true;
				try
				{
					OnWriteReady();
				}
				catch
				{
				}
			}
		}
		internal virtual void SendData(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return;
			}

			SendBytes(data, 0, data.Length);
		}
		//	socket functions ////////////
		public bool GetShareLocalPort()
		{
			return shareLocalPort;
		}
		public void SetShareLocalPort(bool value)
		{
			shareLocalPort = value;
		}
		/// <summary>
		/// While active, a size above 2048 is applied to the socket at once, and a failure throws
		/// 700 before the size is stored. Sizes of 2048 or less are stored but never set on the
		/// socket, either here or in ApplySocketBuffers.
		/// </summary>
		internal void SetInBufferSize(int size)
		{
			lock (syncRoot)
			{
				if (active)
				{
					try
					{
						if (size > 2048)
						{
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, size);
						}
					}
					catch (Exception e)
					{
						throw new ControlException(700, "Could not set InBufferSize: " + e.Message);
					}
				}

				inBufferSize = size;
			}
		}
		internal int GetInBufferSize()
		{
			return inBufferSize;
		}
		internal void SetOutBufferSize(int size)
		{
			lock (syncRoot)
			{
				if (active)
				{
					try
					{
						if (size > 2048)
						{
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, size);
						}
					}
					catch (Exception e)
					{
						throw new ControlException(700, "Could not set OutBufferSize: " + e.Message);
					}
				}

				outBufferSize = size;
			}
		}
		internal int GetOutBufferSize()
		{
			return outBufferSize;
		}
		/// <summary>
		/// Parses an IP literal directly, or starts a Dns lookup and loops on WaitForSignal(100)
		/// until OnHostResolved fills localAddress. Bumping resolveRequestId first turns any
		/// earlier lookup's callback into a no-op.
		/// </summary>
		internal void SetLocalHost(string host)
		{
			lock (syncRoot)
			{
				if (active)
				{
					throw new ControlException(107, "Cannot change the LocalHost while control is Active.");
				}
				else
				{
					resolveRequestId++;
					localAddress = null;
					localEndPoint = null;
					localHost = (host != null) ? host : "";
					if (localHost.Length == 0)
					{
						return;
					}

					if (IPAddress.TryParse(host, out localAddress))
					{
						return;
					}

					ClearPendingError();
					Dns.BeginGetHostEntry(localHost, hostResolvedCallback, resolveRequestId);
					while (localAddress == null)
					{
						WaitForSignal(100);
					}
				}
			}
		}
		internal void OnHostResolved(IAsyncResult result)
		{
			lock (syncRoot)
			{
				if (resolveRequestId.Equals(result.AsyncState) == false)
				{
					return;
				}

				try
				{
					IPHostEntry entry = Dns.EndGetHostEntry(result);
					localAddress = entry.AddressList[0];
					for (int i = 0; i < entry.AddressList.Length; i++)
					{
						if (entry.AddressList[i].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							localAddress = entry.AddressList[i];
							break;
						}
					}
					localHost = localAddress.ToString();
				}
				catch (Exception ex)
				{
					pendingError = new ControlException(ex);
				}
				Monitor.PulseAll(syncRoot);
			}
		}
		/// <summary>
		/// While active, this reports the address the socket is bound to rather than the configured
		/// name.
		/// </summary>
		internal string GetLocalHost()
		{
			lock (syncRoot)
			{
				if (active)
				{
					return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
				}
				else
				{
					return (localHost.Length > 0) ? localHost : GetLocalHostName();
				}
			}
		}
		internal void SetLocalPort(int port)
		{
			lock (syncRoot)
			{
				if (active)
				{
					throw new ControlException(106, "Cannot change the LocalPort at this time. A connection is in progress.");
				}
				else
				{
					localEndPoint = null;
					localPort = port;
				}
			}
		}
		internal int GetLocalPort()
		{
			lock (syncRoot)
			{
				if (active)
				{
					return ((IPEndPoint)socket.LocalEndPoint).Port;
				}
				else
				{
					return localPort;
				}
			}
		}
		/// <summary>
		/// Allowed while active unless the control is connected. On an open socket broadcast is
		/// first switched off, then switched back on only for the exact text 255.255.255.255. IP
		/// literals are parsed directly, and names are resolved through OnRemoteResolved while the
		/// loop waits for an address or for pendingError.
		/// </summary>
		public virtual void SetRemoteHost(string host)
		{
			lock (syncRoot)
			{
				if (active && useConnection)
				{
					throw new ControlException(101, "Cannot change the RemoteHost at this time. A connection is in progress.");
				}
				else
				{
					resolveRequestId++;
					remoteAddress = null;
					remoteEndPoint = null;
					remoteHost = (host != null) ? host : CommonStrings.ql;
					if (remoteHost.Length == 0)
					{
						return;
					}
					if (socket != null)
					{
						int broadcast = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);
						if (broadcast != 0)
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
					}
					if (host.Equals("255.255.255.255"))
					{
						remoteAddress = IPAddress.Broadcast;
						if (socket != null)
						{
							int broadcast = (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);
							if (broadcast != 1)
								socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
						}
						return;
					}

					if (IPAddress.TryParse(remoteHost, out remoteAddress))
					{
						return;
					}

					pendingError = null;
					Dns.BeginGetHostEntry(remoteHost, remoteResolvedCallback, resolveRequestId);
					while (remoteAddress == null && pendingError == null)
					{
						WaitForSignal(100);
					}
				}
			}
		}
		/// <summary>
		/// Unlike OnHostResolved, there is no fallback here. A name with only addresses of the
		/// other family raises 102, which is stored in pendingError and ends the waiting loop in
		/// SetRemoteHost.
		/// </summary>
		internal void OnRemoteResolved(IAsyncResult result)
		{
			lock (syncRoot)
			{
				if (resolveRequestId.Equals(result.AsyncState) == false)
				{
					return;
				}

				try
				{
					IPHostEntry entry = Dns.EndGetHostEntry(result);
					for (int i = 0; i < entry.AddressList.Length; i++)
					{
						if (entry.AddressList[i].AddressFamily == (useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
						{
							remoteAddress = entry.AddressList[i];
							break;
						}
					}
					if (remoteAddress == null)
					{
						throw new ControlException(102, (useIPv6 ? "IPv6 address" : "Address") + " not found for specified host.");
					}
					remoteHost = remoteAddress.ToString();
				}
				catch (Exception ex)
				{
					pendingError = new ControlException(ex);
				}
				Monitor.PulseAll(syncRoot);
			}
		}
		internal void SetRemotePort(int port)
		{
			lock (syncRoot)
			{
				if (active && useConnection)
				{
					throw new ControlException(100, "Cannot change the RemotePort at this time. A connection is in progress.");
				}
				else
				{
					remoteEndPoint = null;
					remotePort = port;
				}
			}
		}
		/// <summary>
		/// receiveEndPoint is reset to the family's wildcard before each call because the receive
		/// overwrites it with the sender. A failed start is reported through OnError and retried
		/// until it succeeds or socket becomes null. The socket is passed as state for the check in
		/// OnReceiveCompleted.
		/// </summary>
		internal void BeginReceive()
		{
			bool ok = false;
			do
			{
				try
				{
					if (useIPv6)
						receiveEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
					else
						receiveEndPoint = new IPEndPoint(IPAddress.Any, 0);
					if (capturePacketInfo)
					{
						socket.BeginReceiveMessageFrom(receiveBuffer, 0, maxPacketSize, SocketFlags.None, ref receiveEndPoint, receiveCallback, socket);
					}
					else
					{
						socket.BeginReceiveFrom(receiveBuffer, 0, maxPacketSize, SocketFlags.None, ref receiveEndPoint, receiveCallback, socket);
					}

					ok = true;
				}
				catch (Exception e)
				{
					var error = new ControlException(e);
					OnError(error.GetCode(), error.Message);
				}
			} while (socket != null && !ok);
		}

		private void OnReceiveCompleted(IAsyncResult result)
		{
			lock (syncRoot)
			{
				// Completions from a socket that has since been closed or replaced are dropped.
				if (result.AsyncState != socket)
				{
					return;
				}

				try
				{
					int len = 0;
					if (capturePacketInfo)
					{
						SocketFlags flags = SocketFlags.None;
						len = socket.EndReceiveMessageFrom(result, ref flags, ref receiveEndPoint, out var info);
						destinationAddress = info.Address;
					}
					else
					{
						len = socket.EndReceiveFrom(result, ref receiveEndPoint);
					}

					// While receiving is disabled, the datagram is held, and every 100 ms the wait
					// checks that the socket is still current.
					while (!receiveEnabled)
					{
						Monitor.Wait(syncRoot, 100);
						if (result.AsyncState != socket)
						{
							return;
						}
					}

					// Copies exactly len bytes because receiveBuffer is reused by the next
					// receive. For example, a 300-byte datagram in the 4096-byte buffer yields a
					// 300-byte array.
					byte[] buf = new byte[len];
					Array.Copy(receiveBuffer, 0, buf, 0, len);
					CountBytes(len);
					IPEndPoint sender = (IPEndPoint)receiveEndPoint;
					string addr = sender.Address.ToString();
					int port = sender.Port;
					OnDataReceived(buf, addr, port);
					// The handler may have closed or replaced the socket, and returning here skips
					// re-arming the receive.
					if (result.AsyncState != socket)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					if (ex is SocketException)
					{
						int code = ((SocketException)ex).ErrorCode;
						switch (code)
						{
							// Would-block and not-a-socket errors are ignored, and the receive is
							// re-armed below.
							case (int)SocketError.WouldBlock:
							case (int)SocketError.NotSocket:
								break;
							case (int)SocketError.ConnectionReset:
								// Occurs ONLY with SocketType.Dgram.
								// Means the recipient is not present for the message.
								OnError(code, "Destination unreachable (service unavailable?).");
								break;
							default:
								OnError(code, "Winsock error in recv()");
								break;
						}
					}
				}
				// Every completion that reaches this point, including one that failed, starts the
				// next receive.
				BeginReceive();
			}
		}
		/// <summary>
		/// These are hooks for subclasses, and the base implementations discard the events.
		/// </summary>
		public virtual void OnDataReceived(byte[] buf, string addr, int port)
		{
		}
		public virtual void OnWriteReady()
		{
		}
		public override void OnError(int code, string message)
		{
		}
	}
}
