/*
 * Two network helpers. AddressFinder collects this machine's unicast IPv4 or IPv6 addresses across
 * every adapter. SocketNative wraps the Windows qWAVE calls that put a socket into a QoS flow. The
 * caller owns the QoS handle and the flow id and passes both by reference to UpdateFlow.
 * UpdateFlow creates the handle when first needed, moves sockets between flows and records the new
 * flow id, and CloseHandle releases the handle at the end.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace App.Tagging
{
	internal static class AddressFinder
	{
		/// <summary>
		/// This machine's addresses of one family.
		/// </summary>
		internal static ArrayList GetAddresses(bool ipv6)
		{
			ArrayList list = new ArrayList();
			AddressFamily family = ipv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
			// Every adapter is scanned whatever its state, and addresses keep adapter order; the
			// list is empty when nothing matches.
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				foreach (UnicastIPAddressInformation info in adapter.GetIPProperties().UnicastAddresses)
				{
					if (info.Address.AddressFamily == family)
					{
						list.Add(info.Address);
					}
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Windows QoS (qWAVE) flows for a socket.
	/// </summary>
	internal static class SocketNative
	{
		/// <summary>
		/// Sequential layout matches the native version struct passed by reference to
		/// QOSCreateHandle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct QOS_VERSION
		{
			public ushort MajorVersion;
			public ushort MinorVersion;
		}

		private const int QOS_NON_ADAPTIVE_FLOW = 2;

		private const int QOSSetOutgoingDSCPValue = 2;

		[DllImport("qwave.dll", SetLastError = true)]
		private static extern bool QOSCreateHandle(ref QOS_VERSION version, out IntPtr handle);

		[DllImport("qwave.dll", SetLastError = true)]
		private static extern bool QOSCloseHandle(IntPtr handle);

		[DllImport("qwave.dll", SetLastError = true)]
		private static extern bool QOSAddSocketToFlow(IntPtr handle, IntPtr socket, IntPtr destination, int trafficType, int flags, ref int flowId);

		[DllImport("qwave.dll", SetLastError = true)]
		private static extern bool QOSRemoveSocketFromFlow(IntPtr handle, IntPtr socket, int flowId, int flags);

		[DllImport("qwave.dll", SetLastError = true)]
		private static extern bool QOSSetFlow(IntPtr handle, int flowId, int operation, int size, ref int buffer, int flags, IntPtr overlapped);

		/// <summary>
		/// Removes the socket remove from its flow, then adds the socket add to a flow of the traffic
		/// type, with parameter as its outgoing DSCP value when set.
		/// </summary>
		internal static void UpdateFlow(Socket remove, Socket add, ref IntPtr handle, short trafficType, ref int flowId, int parameter)
		{
			// Removal needs an open handle and a live flow id. The id is then zeroed so a later
			// call does not remove the same flow again.
			if (remove != null && handle != IntPtr.Zero && flowId != 0)
			{
				QOSRemoveSocketFromFlow(handle, remove.Handle, flowId, 0);
				flowId = 0;
			}
			if (add == null)
			{
				return;
			}
			// The handle is created once and reused by later calls through the ref parameter. If a
			// later step throws, the handle stays set, so CloseHandle can still free it.
			if (handle == IntPtr.Zero)
			{
				QOS_VERSION version = new QOS_VERSION();
				version.MajorVersion = 1;
				if (!QOSCreateHandle(ref version, out handle))
				{
					throw new ControlException(Marshal.GetLastWin32Error(), "Could not create the QOS handle.");
				}
			}
			// On success QOSAddSocketToFlow writes the new flow's id into flowId.
			if (!QOSAddSocketToFlow(handle, add.Handle, IntPtr.Zero, trafficType, QOS_NON_ADAPTIVE_FLOW, ref flowId))
			{
				throw new ControlException(Marshal.GetLastWin32Error(), "Could not add the socket to a QOS flow.");
			}
			// A parameter of 0 leaves the flow's DSCP value alone; otherwise its four bytes are
			// sent as the outgoing DSCP value.
			if (parameter != 0 && !QOSSetFlow(handle, flowId, QOSSetOutgoingDSCPValue, 4, ref parameter, 0, IntPtr.Zero))
			{
				throw new ControlException(Marshal.GetLastWin32Error(), "Could not set the QOS parameter.");
			}
		}

		internal static void CloseHandle(ref IntPtr handle)
		{
			QOSCloseHandle(handle);
			// Zeroing the handle makes the next UpdateFlow create a fresh one.
			handle = IntPtr.Zero;
		}
	}
}
