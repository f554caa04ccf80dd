using Xamarin.Forms;

using BelsaFen.Utilities;

namespace BelsaFen.Models
{
	///<summary>
	///Model which represents a WiFi.
	///</summary>
	public class WiFi
	{
		public string SSID { get; set; }

		///<summary>
		///Returns true if the WiFi has changed, false otherwise
		///</summary>
		public bool HasWiFiChanged()
		{
			return !DependencyService.Get<INetworkManager>().WLANSSID().Equals(SSID);
		}

		///<summary>
		///Returns true if the device is connected to the WiFi, false otherwise
		///</summary>
		public bool IsConnected()
		{
			return DependencyService.Get<INetworkManager>().WLANSSID().Equals(SSID);
		}
	}
}
