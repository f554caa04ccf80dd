/*
 * Defines the JSON shapes of a device-list reply: one list per device category, with each item a
 * plain class whose properties map to JSON keys through JsonProperty. FromJsonString accepts the
 * reply either wrapped in a DeviceList object or bare, and returns the inner lists in both cases.
 * FetchVesselContentsTask appends each category list into a VesselContents.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelsaFen.Models
{
	/// <summary>
	/// Matches the wrapped form of the reply, whose lists sit under a top-level DeviceList key.
	/// </summary>
	public class WebsocketDeviceListRequestResponseRoot
	{
		[JsonProperty("DeviceList")]
		public WebsocketDeviceListRequestResponse DeviceListResponse { get; set; }
	}

	public class WebsocketDeviceListRequestResponse
	{
		/// <summary>
		/// Lists start empty, so a reply that omits a category key leaves an empty list rather than
		/// null, and the AddRange calls in FetchVesselContentsTask can run on it.
		/// </summary>
		[JsonProperty("MFDs")]
		public List<MultiFunctionalDevice> MFDDevices = new List<MultiFunctionalDevice>();

		[JsonProperty("N2K")]
		public List<N2KDevice> N2KDevices = new List<N2KDevice>();

		[JsonProperty("Weather")]
		public List<WeatherDevice> WeatherDevices = new List<WeatherDevice>();

		[JsonProperty("Sonars")]
		public List<SonarDevice> SonarDevices = new List<SonarDevice>();

		[JsonProperty("Radars")]
		public List<RadarDevice> RadarDevices = new List<RadarDevice>();

		[JsonProperty("Wifi")]
		public List<WiFiDevice> WiFiDevices = new List<WiFiDevice>();

		/// <summary>
		/// Parses the text twice: first into a dictionary only to test for the top-level key, then
		/// into the matching type. For {"DeviceList":{"MFDs":[...]}} the root type is used and its
		/// inner object returned. For {"MFDs":[...]} the text maps straight onto this class. A
		/// wrapped reply whose DeviceList is null returns null.
		/// </summary>
		public static WebsocketDeviceListRequestResponse FromJsonString(string jsonString)
		{
			if (JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString).ContainsKey("DeviceList"))
			{
				return JsonConvert.DeserializeObject<WebsocketDeviceListRequestResponseRoot>(jsonString).DeviceListResponse;
			}

			return JsonConvert.DeserializeObject<WebsocketDeviceListRequestResponse>(jsonString);
		}
	}

	public class N2KDevice
	{
		[JsonProperty("Address")]
		public string Address { get; set; }

		/// <summary>
		/// Numeric fields missing from the JSON keep their default of 0, which cannot be told apart
		/// from a 0 that was actually sent.
		/// </summary>
		[JsonProperty("ClassCode")]
		public int ClassCode { get; set; }

		[JsonProperty("FunctionCode")]
		public int FunctionCode { get; set; }

		[JsonProperty("HexName")]
		public string HexName { get; set; }

		[JsonProperty("Instance")]
		public int Instance { get; set; }

		[JsonProperty("IsInternal")]
		public bool IsInternal { get; set; }

		[JsonProperty("ManCode")]
		public int ManCode { get; set; }

		[JsonProperty("Manufacturer")]
		public string Manufacturer { get; set; }
		[JsonProperty("ModelId")]
		public string ModelId { get; set; }

		[JsonProperty("ModelVersion")]
		public string ModelVersion { get; set; }

		[JsonProperty("WelmelioBarcode")]
		public string WelmelioBarcode { get; set; }

		[JsonProperty("Nickname")]
		public string Nickname { get; set; }

		[JsonProperty("ProductCode")]
		public int ProductCode { get; set; }

		[JsonProperty("RawModelId")]
		public string RawModelId { get; set; }

		[JsonProperty("RawSWVersion")]
		public string RawSWVersion { get; set; }

		[JsonProperty("SWVersion")]
		public string SWVersion { get; set; }

		[JsonProperty("Serial")]
		public string Serial { get; set; }
	}

	/// <summary>
	/// Each device class keeps its own set of fields with no shared key type, and JSON keys without
	/// a matching property are ignored by default.
	/// </summary>
	public class SonarDevice
	{
		[JsonProperty("Model")]
		public string Model { get; set; }

		[JsonProperty("ProductId")]
		public int ProductId { get; set; }

		[JsonProperty("HostVersion")]
		public string HostVersion { get; set; }

		[JsonProperty("Build")]
		public string Build { get; set; }

		[JsonProperty("IP")]
		public string IP { get; set; }

		[JsonProperty("UnitName")]
		public string UnitName { get; set; }
	}

	public class MultiFunctionalDevice
	{
		/// <summary>
		/// The JSON key is AppVersion, but the property name differs, so C# code reading this value
		/// must use AppVesrsion.
		/// </summary>
		[JsonProperty("AppVersion")]
		public string AppVesrsion { get; set; }

		[JsonProperty("Barcode")]
		public string Barcode { get; set; }

		[JsonProperty("CanId")]
		public int CanId { get; set; }

		[JsonProperty("ContentId")]
		public string ContentId { get; set; }

		[JsonProperty("Creator")]
		public bool Creator { get; set; }

		[JsonProperty("IP")]
		public string IP { get; set; }

		[JsonProperty("Language")]
		public string Language { get; set; }

		[JsonProperty("LanguagePack")]
		public string LanguagePack { get; set; }

		[JsonProperty("Model")]
		public string Model { get; set; }

		[JsonProperty("Name")]
		public string Name { get; set; }

		[JsonProperty("PlatformType")]
		public string PlatformType { get; set; }

		[JsonProperty("PlatformVersion")]
		public string PlatformVersion { get; set; }

		[JsonProperty("Serial")]
		public string Serial { get; set; }

		[JsonProperty("Version")]
		public string Version { get; set; }

		[JsonProperty("Zeroconfig")]
		public string Zeroconfig { get; set; }

		[JsonProperty("Brand")]
		public string Brand { get; set; }
	}

	public class RadarDevice
	{
		[JsonProperty("Model")]
		public string Model { get; set; }

		[JsonProperty("Name")]
		public string Name { get; set; }

		[JsonProperty("AppVersion")]
		public string AppVersion { get; set; }

		[JsonProperty("Serial")]
		public string Serial { get; set; }
	}

	public class WiFiDevice
	{
		[JsonProperty("DHCP")]
		public int DHCP { get; set; }

		[JsonProperty("DHCPEnd")]
		public string DHCPEnd { get; set; }

		[JsonProperty("DHCPGateway")]
		public string DHCPGateway { get; set; }

		[JsonProperty("DHCPPrimaryDNS")]
		public string DHCPPrimaryDNS { get; set; }

		[JsonProperty("DHCPStart")]
		public string DHCPStart { get; set; }

		[JsonProperty("DHCPWifiOnly")]
		public int DHCPWifiOnly { get; set; }

		[JsonProperty("DNSCName")]
		public string DNSCName { get; set; }

		[JsonProperty("DNSTarget")]
		public string DNSTarget { get; set; }

		[JsonProperty("ID")]
		public string ID { get; set; }

		[JsonProperty("IPAddress")]
		public string IPAddress { get; set; }

		[JsonProperty("MACAddress")]
		public string MACAddress { get; set; }

		[JsonProperty("Serial")]
		public string Serial { get; set; }
	}

	public class WeatherDevice
	{
		[JsonProperty("DiagnosticsPort")]
		public int DiagnosticsPort { get; set; }

		/// <summary>
		/// A missing Enabled key reads as false.
		/// </summary>
		[JsonProperty("Enabled")]
		public bool Enabled { get; set; }

		[JsonProperty("HostAddressBeingUsed")]
		public string HostAddressBeingUsed { get; set; }

		[JsonProperty("Manufacturer")]
		public string Manufacturer { get; set; }

		[JsonProperty("RevisionLevel")]
		public string RevisionLevel { get; set; }

		[JsonProperty("ServiceLevel")]
		public string ServiceLevel { get; set; }
	}
}
