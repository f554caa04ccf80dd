using Xamarin.Forms;
using BelsaFen.ViewModels;

namespace BelsaFen
{
	/// <summary>
	/// The boat setup help that starts a registration. Next goes on to choosing the MFD while the
	/// phone is on the vessel's Wi-Fi, otherwise to the connection problem page.
	/// </summary>
	public class InitialHelpPage : WebViewPage
	{
		readonly VesselRegistration vesselRegistration;

		public InitialHelpPage(VesselRegistration vesselRegistration)
		{
			this.vesselRegistration = vesselRegistration;
			BindingContext = new IntialHelpPageViewModel
			{
				ButtonClickCommand = new Command(NextButtonClicked)
			};
		}

		void NextButtonClicked()
		{
			var pushSelectMFDPage = new Command(() => Navigation.PushAsync(new SelectMFDPage(vesselRegistration)));
			MFDInteractionPage.DispatchMFDOperation(this, vesselRegistration.TargetWiFi, pushSelectMFDPage);
		}
	}
}
