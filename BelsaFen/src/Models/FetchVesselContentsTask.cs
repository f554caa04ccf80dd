using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelsaFen.Models
{
	/// <summary>
	/// A task that gets executed for the FetchVesselContentsViewModel as an asynchronous action
	/// </summary>
	public class FetchVesselContentsTaskResponse
	{
		/* Variables */

		// The vessel contents fetched from vessle devices.
		public VesselContents VesselContents {get; set;}
		public List<string> Errors { get; set; } = new List<string>();

		/* Constructor */
		public FetchVesselContentsTaskResponse(VesselContents vesselContents, List<string> errors)
		{
			this.VesselContents = vesselContents;
			Errors = errors;
		}
	}

	/// <summary>
	/// Fetches the device lists from every MFD of the vessel, one at a time. An MFD whose request
	/// throws is skipped and its name is added to Errors, so one unreachable display does not fail
	/// the whole fetch.
	/// </summary>
	public class FetchVesselContentsTask
	{
		/* Variables */

		// Private variables
		Vessel Vessel { get; set; }
		List<string> Errors { get; set;} = new List<string>();

		/* Constructor */

		public FetchVesselContentsTask(Vessel vessel)
		{
			this.Vessel = vessel;
		}

		///<summary>
		///Loops through all the MFD's in the Vessel and downloads the contents.
		///</summary>
		public async Task<FetchVesselContentsTaskResponse> execute()
		{
			// Create an array to store the contents of each MFD
			var deviceRequestLists = new List<WebsocketDeviceListRequestResponse>();

			// Execute websocket requests to all the MFD's
			foreach (var mfd in this.Vessel.MFDs)
			{
				// The requests are awaited one after another, not in parallel. A null result means
				// the request threw (see FetchDeviceList).
				var fetchedContent = await FetchDeviceList(mfd);
				if (fetchedContent is object)
				{
					deviceRequestLists.Add(fetchedContent);
				}
			}

			// Put all the content within a VesselContents object
			var vesselContents = new VesselContents();

			foreach (var list in deviceRequestLists)
			{
				if (list is object)
				{
					vesselContents.MultiFunctionalDevices.AddRange(list.MFDDevices);
					vesselContents.N2KDevices.AddRange(list.N2KDevices);
					vesselContents.WifiDevices.AddRange(list.WiFiDevices);
					vesselContents.RadarDevices.AddRange(list.RadarDevices);
					vesselContents.WeatherDevices.AddRange(list.WeatherDevices);
					vesselContents.SonarDevices.AddRange(list.SonarDevices);
				}
			}

			// Remove duplicates
			vesselContents = vesselContents.DeduplicateContents();

			// The task's own Errors list is handed over, not a copy. It is never cleared, so
			// calling execute twice on one task keeps names from both runs.
			return new FetchVesselContentsTaskResponse(vesselContents, Errors);
		}

		///<summary>
		///Fetches a list of contents from an MFD connected to DalraFen.
		///Parameters:
		/// - mfd: The MFD you want to request all the contents from
		///</summary>
		protected async Task<WebsocketDeviceListRequestResponse> FetchDeviceList(MFD mfd)
		{
			try
			{
				return await mfd.RequestDeviceList();
			}
			catch (Exception)
			{
				// Every exception is caught, and only the MFD name is kept. The null return makes
				// execute leave this MFD out.
				Errors.Add(mfd.Name);
				return null;
			}
		}
	}
}
