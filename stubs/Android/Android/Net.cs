// Stands in for Android.Net and Android.Net.Wifi: the connectivity broadcast action and the Wi-Fi manager, fed from WIFI_SSID / WIFI_BSSID.
using System;

namespace Android.Net
{
	public static class ConnectivityManager
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
	}
}

namespace Android.Net.Wifi
{
	/// <summary>
	/// The phone's Wi-Fi, read from the environment on every call: WIFI_SSID names the network the
	/// phone has joined (Wi-Fi is off when it is unset or empty), WIFI_BSSID its access point.
	/// </summary>
	public sealed class WifiManager
	{
		public bool IsWifiEnabled => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WIFI_SSID"));

		public WifiInfo ConnectionInfo => new WifiInfo(Environment.GetEnvironmentVariable("WIFI_SSID"), Environment.GetEnvironmentVariable("WIFI_BSSID"));
	}

	public sealed class WifiInfo
	{
		internal WifiInfo(string ssid, string bssid)
		{
			// Android reports a named network's SSID in double quotes.
			SSID = string.IsNullOrEmpty(ssid) ? null : "\"" + ssid + "\"";
			BSSID = bssid;
		}

		public string SSID { get; }
		public string BSSID { get; }
	}
}
