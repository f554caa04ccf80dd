using BelsaFen.Droid;
using Xamarin.Forms;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Java.Net;

[assembly: Dependency(typeof(NetworkManager_Android))]

namespace BelsaFen.Droid
{
    /// <summary>
    /// Reads Wi-Fi identifiers and tests whether a TCP port answers.
    /// </summary>
    public class NetworkManager_Android : INetworkManager
    {
        public string WLANSSID()
        {
            return GetWLANIdentifier(WLANIdentifier.SSID);
        }

        public string WLANBSSID()
        {
            return GetWLANIdentifier(WLANIdentifier.BSSID);
        }

        /// <summary>
        /// WLANSSID platform specific Wireless LAN SSID associated with connected router
        /// </summary>
        /// <returns>String WLAN SSID</returns>
        private string GetWLANIdentifier(WLANIdentifier id)
        {
            try
            {
                var wifi = (Android.Net.Wifi.WifiManager)Xamarin.Forms.Forms.Context.GetSystemService(Android.Content.Context.WifiService);

                if (!wifi.IsWifiEnabled)
                {
                    // An empty string means Wi-Fi is off, unavailable or errored; callers cannot
                    // tell which.
                    return "";
                }

                var ssid = wifi.ConnectionInfo.SSID;
                var bssid = wifi.ConnectionInfo.BSSID;

                // The SSID is returned unless the BSSID was asked for; an empty SSID falls through
                // to the BSSID.
                if (id != WLANIdentifier.BSSID && !String.IsNullOrEmpty(ssid))
                {
                    // Android reports the SSID wrapped in double quotes, so quotes and spaces are
                    // trimmed.
                    return ssid.Trim(' ', '"');
                }
                else if (!String.IsNullOrEmpty(bssid))
                {
                    return bssid.Trim(' ', '"');
                }
            }
            catch (Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// IsRemoteHostReachable to check if a specific port is reachable
        /// </summary>
        /// <returns>Task bool result of checking if the port is reachable on success</returns>
        public Task<bool> IsRemoteHostReachable(string host, int port, int timeout)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // Only the host part is kept; InetSocketAddress does not accept a scheme
                    // prefix.
                    host = host.Replace("http://", "");
                    host = host.Replace("https://", "");
                    var socketAddress = new InetSocketAddress(host, port);

                    var socket = new Java.Net.Socket();
                    // The timeout is in milliseconds; a failed or timed-out connect ends in the
                    // catch and returns false. The socket is closed either way.
                    try
                    {
                        await socket.ConnectAsync(socketAddress, timeout);
                    }
                    finally
                    {
                        socket.Close();
                    }

                    return true;

                }
                catch (Exception ex)
                {
                    return false;
                }
            });
        }
    }

    /// <summary>
    /// Registered for connectivity changes; it returns early if Forms is not yet initialised.
    /// </summary>
    [global::Android.Content.BroadcastReceiver(Enabled = true)]
    [global::Android.App.IntentFilter(new[] { Android.Net.ConnectivityManager.ConnectivityAction })]

    public class NetworkStateBroadcastReceiver : Android.Content.BroadcastReceiver
    {
        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            if (Forms.IsInitialized == false) return;
        }
    }
}
