using Xamarin.Forms;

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

		/// <summary>
		/// Runs the command when connected to the registration's target Wi-Fi, otherwise shows
		/// the connection problem page for that network.
		/// </summary>
		protected void DispatchMFDOperation(Command command)
		{
			if (VesselRegistration.TargetWiFi.IsConnected())
			{
				command.Execute(null);
			}
			else
			{
				Navigation.PushAsync(new WiFiConnectionProblemPage(VesselRegistration.TargetWiFi));
			}
		}
	}
}
