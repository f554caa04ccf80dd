using System;
using System.Threading.Tasks;
using BelsaFen.Models;
using BelsaFen.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace BelsaFen
{
	/// <summary>
	/// A multi-function display: the "Device" object it announces and answers with, and the row
	/// kept for it once a registration downloads its NIF file.
	/// </summary>
	public class MFD : SQLiteObject<MFD>
	{
		[PrimaryKey, AutoIncrement]
		[JsonIgnore]
		public int ID { get; set; }

		/// <summary>
		/// Set by VesselRegistration.Insert once the registration row has its ID.
		/// </summary>
		[JsonIgnore]
		public int VesselRegistrationID { get; set; }

		public string Name { get; set; }
		public string Brand { get; set; }
		public string Model { get; set; }
		public string SerialNumber { get; set; }
		public string UUID { get; set; }
		public string IP { get; set; }

		/// <summary>
		/// The display the user picked; the others on the vessel are false.
		/// </summary>
		public bool Primary { get; set; }

		/// <summary>
		/// Where this display's NIF file was saved, until the upload deletes it.
		/// </summary>
		[JsonIgnore]
		public string NIFFilePath { get; set; }

		/// <summary>
		/// Reads every device the display knows of on the vessel network.
		/// </summary>
		public async Task<WebsocketDeviceListRequestResponse> RequestDeviceList()
		{
			var reply = await new WebsocketRequest(IP, RequestBody("DeviceList")).Execute();
			return WebsocketDeviceListRequestResponse.FromJsonString(reply);
		}

		/// <summary>
		/// Asks the display at ip to describe itself. Later requests go to ip, the address that
		/// answered.
		/// </summary>
		public static async Task<MFD> RequestDeviceInfo(string ip)
		{
			var reply = await new WebsocketRequest(ip, RequestBody("DeviceInfo")).Execute();
			var mfd = JsonConvert.DeserializeObject<WebsocketDeviceInfoRequestReponse>(reply).DeviceInfo;
			mfd.IP = ip;
			return mfd;
		}

		/// <summary>
		/// Returns the display's NIF file text, the body of the reply.
		/// </summary>
		public Task<string> RequestNIF()
		{
			return new WebsocketRequest(IP, RequestBody("NIF")).Execute();
		}

		// Every request is {"Request":"<name>"}.
		static string RequestBody(string request)
		{
			return new JObject { ["Request"] = request }.ToString(Formatting.None);
		}
	}

	public class MFDDetectedEventArgs : EventArgs
	{
		public MFDDetectedEventArgs(MFD newMFD)
		{
			NewMFD = newMFD;
		}

		public MFD NewMFD { get; private set; }
	}
}
