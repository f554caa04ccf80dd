/*
 * Holds the devices found on a vessel in six typed lists, one per category. It can return a copy
 * with repeats removed, or report whether nothing was found. DeduplicateContents passes each list
 * to a private helper that groups by a category-specific key. The result therefore has new lists
 * but shares the device objects with this instance. The file also declares the JSON shapes for the
 * product registry (a root with an "MFDs" array of items) and for a device-info reply, whose
 * "Device" member is read as MFD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace BelsaFen.Models
{
    public class VesselContents
    {
        public List<MultiFunctionalDevice> MultiFunctionalDevices { get; set; }
        public List<N2KDevice> N2KDevices { get; set; }
        public List<SonarDevice> SonarDevices { get; set; }
        public List<WiFiDevice> WifiDevices { get; set; }
        public List<RadarDevice> RadarDevices { get; set; }
        public List<WeatherDevice> WeatherDevices { get; set; }


        /// <summary>
        /// Every list starts empty and non-null, which IsEmpty and the deduplicate helpers rely on.
        /// If a caller assigns null through one of the public setters, those methods throw.
        /// </summary>
        public VesselContents()
        {
            MultiFunctionalDevices = new List<MultiFunctionalDevice>();
            N2KDevices = new List<N2KDevice>();
            SonarDevices = new List<SonarDevice>();
            WifiDevices = new List<WiFiDevice>();
            RadarDevices = new List<RadarDevice>();
            WeatherDevices = new List<WeatherDevice>();
        }

        /// <summary>
        /// Returns a new instance and leaves this one's lists unchanged. In each category it keeps
        /// the first device seen for each key, in first-seen order; weather devices, which have no
        /// key, are all kept.
        /// </summary>
        public VesselContents DeduplicateContents()
        {
            var deduplicatedVesselContent = new VesselContents
            {
                MultiFunctionalDevices = DeduplicateMFDDevices(MultiFunctionalDevices),
                N2KDevices = DeduplicateN2KDevices(N2KDevices),
                RadarDevices = DeduplicateRadarDevices(RadarDevices),
                SonarDevices = DeduplicateSonarDevices(SonarDevices),
                WifiDevices = DeduplicateWifiDevices(WifiDevices),
                WeatherDevices = WeatherDevices.ToList()
            };

            return deduplicatedVesselContent;
        }

        List<MultiFunctionalDevice> DeduplicateMFDDevices(List<MultiFunctionalDevice> devices)
        {
            // The key is the serial followed directly by the CanId text, with no separator: serial
            // "A1" and CanId 5 give "A15". A null serial leaves only the CanId text.
            return devices.GroupBy(x => x.Serial + x.CanId.ToString())
                                   .Select(y => y.First()).ToList();
        }

        List<N2KDevice> DeduplicateN2KDevices(List<N2KDevice> devices)
        {
            // Keyed on serial alone. LINQ's GroupBy accepts a null key, so all devices without a
            // serial collapse into the first of them.
            return devices.GroupBy(x => x.Serial)
                                   .Select(y => y.First()).ToList();
        }

        List<RadarDevice> DeduplicateRadarDevices(List<RadarDevice> devices)
        {
            // The same serial with a different name counts as a separate radar device.
            return devices.GroupBy(x => x.Serial + x.Name)
                                   .Select(y => y.First()).ToList();
        }

        List<WiFiDevice> DeduplicateWifiDevices(List<WiFiDevice> devices)
        {
            // Devices are matched by the equality that the IPAddress property's own type defines.
            return devices.GroupBy(x => x.IPAddress)
                                   .Select(y => y.First()).ToList();
        }

        List<SonarDevice> DeduplicateSonarDevices(List<SonarDevice> devices)
        {
            return devices.GroupBy(x => x.IP)
                                   .Select(y => y.First()).ToList();
        }

        public bool IsEmpty()
        {
            // True only when all six lists are empty, so a single weather device is enough to make
            // it false.
            if (MultiFunctionalDevices.Count == 0 &&
                N2KDevices.Count == 0 &&
                SonarDevices.Count == 0 &&
                WifiDevices.Count == 0 &&
                RadarDevices.Count == 0 &&
                WeatherDevices.Count == 0)
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// The list starts empty, so a registry document without an "MFDs" member yields zero items
    /// rather than null.
    /// </summary>
    public class MFDProductRegistryItemsRoot
    {
        [Newtonsoft.Json.JsonProperty("MFDs")]
        public List<MFDProductRegistryItem> MFDProductRegistryItems = new List<MFDProductRegistryItem>();
    }

    public class MFDProductRegistryItem
    {
        /// <summary>
        /// Models is a public field, not a property, but the attribute still maps it. Its empty
        /// start value remains when the JSON has no "Models" array.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Models")]
        public List<string> Models = new List<string>();

        [Newtonsoft.Json.JsonProperty("File")]
        public string File { get; set; }
        [Newtonsoft.Json.JsonProperty("Size")]
        public int Size { get; set; }
        [Newtonsoft.Json.JsonProperty("Version")]
        public string Version { get; set; }
        [Newtonsoft.Json.JsonProperty("Model")]
        public string Model { get; set; }
        [Newtonsoft.Json.JsonProperty("ReleaseDate")]
        public string ReleaseDate { get; set; }
        [Newtonsoft.Json.JsonProperty("_Comment")]
        public string _Comment { get; set; }
        [Newtonsoft.Json.JsonProperty("AppVersion")]
        public string AppVersion { get; set; }
        [Newtonsoft.Json.JsonProperty("sha1")]
        public string sha1 { get; set; }
        [Newtonsoft.Json.JsonProperty("Brand")]
        public string Brand { get; set; }

    }

    public class WebsocketDeviceInfoRequestReponse {
        [Newtonsoft.Json.JsonProperty("Device")]
        public MFD DeviceInfo { get; set; }
    }

}
