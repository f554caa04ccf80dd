using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BelsaFen.Models;
using BelsaFen.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// Finds displays from their multicast announcements, downloads their NIF files and uploads
	/// the saved registrations.
	/// </summary>
	public class MFDManager
	{
		public const string MulticastGroup = "239.2.1.1";
		public const short MulticastPort = 2052;

		public static MFDManager SharedInstance { get; } = new MFDManager();

		/// <summary>
		/// The address the user connected to by hand, or null.
		/// </summary>
		public string ManuallyConnectedIP { get; set; }

		/// <summary>
		/// Raised on the main thread once per announcement received.
		/// </summary>
		public event EventHandler<MFDDetectedEventArgs> MFDDetected;

		// The running listen, or null; a new one starts only when this is null.
		object listening;

		/// <summary>
		/// Joins the multicast group until StopListeningUDP; does nothing while already listening.
		/// A socket error ends the listening, and a later call starts it again.
		/// </summary>
		public async Task StartListeningMFD()
		{
			if (listening != null)
			{
				return;
			}
			var run = new object();
			listening = run;
			try
			{
				await DependencyService.Get<ISocketManager>().JoinMulticast(MulticastGroup, MulticastPort, AnnouncementReceived);
			}
			catch (Exception e)
			{
				// A socket error ends the listening here; a stop ends it without one.
				Console.WriteLine("Stopped listening for MFDs: " + e.Message);
			}
			// A stop followed by a new start may own the flag by now; only this run's is cleared.
			if (listening == run)
			{
				listening = null;
			}
		}

		public void StopListeningUDP()
		{
			listening = null;
			DependencyService.Get<ISocketManager>().StopListening();
		}

		/// <summary>
		/// Each announcement is one "Device" JSON object; anything else on the group is skipped.
		/// </summary>
		void AnnouncementReceived(string announcement)
		{
			MFD mfd;
			try
			{
				mfd = JsonConvert.DeserializeObject<MFD>(announcement);
			}
			catch (JsonException e)
			{
				Console.WriteLine("Not an MFD announcement: " + e.Message);
				return;
			}
			Device.BeginInvokeOnMainThread(() =>
			{
				MFDDetected?.Invoke(this, new MFDDetectedEventArgs(mfd));
			});
		}

		/// <summary>
		/// Saves the NIF file of each of the registration's displays and stores the display's row;
		/// VesselRegistration.Insert links those rows later. Errors, FileManager ones included,
		/// reach the caller.
		/// </summary>
		public static async Task DownloadNIFFiles(VesselRegistration registration)
		{
			var fileManager = DependencyService.Get<IFileManager>();
			foreach (var mfd in registration.MFDs)
			{
				var nif = await mfd.RequestNIF();
				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(nif)))
				{
					mfd.NIFFilePath = await fileManager.SaveStreamToFile("NIF", MFDFileManager.NIFFileName(mfd), stream);
				}
				// A second download for the same display (back and confirm again) updates its row.
				if (mfd.ID == 0)
				{
					mfd.Insert();
				}
				else
				{
					mfd.Update();
				}
			}
		}

		/// <summary>
		/// Uploads every dirty registration with its NIF files. One that works is marked clean and
		/// its files deleted; one that fails stays dirty for the next run.
		/// </summary>
		public async Task UploadDirtyRegistrations()
		{
			var url = Path.Combine(AppSettings.IdentityServiceUrl, "UploadRegistration?code=YOUR_UPLOAD_REGISTRATION_KEY");
			var fileManager = DependencyService.Get<IFileManager>();
			foreach (var registration in VesselRegistration.DirtyItems())
			{
				var mfds = registration.MFDs;
				var filePaths = mfds.Select(mfd => mfd.NIFFilePath).ToList();
				try
				{
					var reply = await HTTPManager.Upload(url, UploadFields(registration, mfds), filePaths);
					if ((string)JObject.Parse(reply)["Result"] != "OK")
					{
						throw new Exception("Upload refused: " + reply);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Upload of registration " + registration.ID + " failed: " + e.Message);
					continue;
				}

				registration.Dirty = false;
				registration.Update();
				foreach (var path in filePaths)
				{
					fileManager.DeleteFile(path);
				}
				Device.BeginInvokeOnMainThread(() =>
				{
					MessagingCenter.Send(this, "VesselCertificationUploaded");
				});
			}
		}

		static Dictionary<string, string> UploadFields(VesselRegistration registration, List<MFD> mfds)
		{
			return new Dictionary<string, string>
			{
				{ "Type", registration.Type },
				{ "TypeNumber", registration.TypeNumber },
				{ "TechnicianID", registration.TechnicianID },
				{ "VesselType", registration.VesselType },
				{ "VesselName", registration.VesselName },
				{ "Notes", registration.Notes },
				{ "WLANBSSID", registration.WLANBSSID },
				{ "OwnerName", registration.OwnerName },
				{ "OwnerEmail", registration.OwnerEmail },
				{ "OwnerPhone", registration.OwnerPhone },
				{ "OwnerAddress", registration.OwnerAddress },
				// CreatedDate is written as UTC (VesselRegistration.Insert) and read back as ticks.
				{ "CreatedDate", DateTime.SpecifyKind(registration.CreatedDate, DateTimeKind.Utc).ToString("o") },
				{ "RegistrationContext", registration.RegistrationContext },
				{ "EmailRecipient", Account.EmailRecipient },
				{ "MFDs", JsonConvert.SerializeObject(mfds) },
			};
		}
	}
}
