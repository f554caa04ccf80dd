using Xamarin.Forms;
using BelsaFen.Models;

namespace BelsaFen
{
	/// <summary>
	/// Base of the registration pages that talk to the vessel's MFDs: an operation runs only
	/// while the phone is still on the vessel's Wi-Fi.
	/// </summary>
	public class MFDInteractionPage : ContentPage
	{
		public VesselRegistration VesselRegistration { get; set; }

		public MFDInteractionPage(VesselRegistration vesselRegistration)
		{
			VesselRegistration = vesselRegistration;
		}

		protected void DispatchMFDOperation(Command command)
		{
			DispatchMFDOperation(this, VesselRegistration.TargetWiFi, command);
		}

		/// <summary>
		/// Runs the command when connected to targetWiFi, otherwise pushes the connection problem
		/// page for that network from page.
		/// </summary>
		public static void DispatchMFDOperation(Page page, WiFi targetWiFi, Command command)
		{
			if (targetWiFi.IsConnected())
			{
				command.Execute(null);
			}
			else
			{
				page.Navigation.PushAsync(new WiFiConnectionProblemPage(targetWiFi));
			}
		}
	}
}
