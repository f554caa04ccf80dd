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
			var result = !(
				DependencyService.Get<INetworkManager>().WLANSSID().Equals(SSID)
			);

			return result;
		}

		///<summary>
		///Returns true if the device is connected to the WiFi, false otherwise
		///</summary>
		public bool IsConnected()
		{
			var result = (
				DependencyService.Get<INetworkManager>().WLANSSID().Equals(SSID)
			);

			return result;
		}
	}
}
