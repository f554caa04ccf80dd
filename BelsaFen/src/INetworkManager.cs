/*
 * Declares a host reachability check and reading the current WLAN's SSID and BSSID.
 */
using System.Threading.Tasks;
namespace BelsaFen
{
    public enum WLANIdentifier
    {
        SSID,
        BSSID
    }

    public interface INetworkManager
    {
        Task<bool> IsRemoteHostReachable(string host = "http://google.com", int port = 80, int timeout = 5000);
        string WLANSSID();
        string WLANBSSID();
    }
}
