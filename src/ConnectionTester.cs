using System;
using System.Net.NetworkInformation;

/// <summary>
/// Whether the device is online: some network interface other than loopback or a tunnel is up
/// and has a gateway. Read from the system only (no traffic is sent), at most every few seconds.
/// </summary>
public static class ConnectionTester
{
	private const long CHECK_INTERVAL_MS = 5000;

	private static bool s_Connection;
	private static long s_LastCheck = long.MinValue;

	public static bool Connection {
		get {
			long now = Environment.TickCount64;
			if (s_LastCheck == long.MinValue || now - s_LastCheck >= CHECK_INTERVAL_MS) {
				s_LastCheck = now;
				s_Connection = Check();
			}
			return s_Connection;
		}
	}

	private static bool Check() {
		try {
			if (!NetworkInterface.GetIsNetworkAvailable()) {
				return false;
			}
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) {
				if (ni.OperationalStatus != OperationalStatus.Up ||
					ni.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
					ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel) {
					continue;
				}
				if (ni.GetIPProperties().GatewayAddresses.Count > 0) {
					return true;
				}
			}
		}
		catch (Exception) {
		}
		return false;
	}
}
