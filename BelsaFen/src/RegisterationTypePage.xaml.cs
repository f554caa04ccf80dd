using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Chooses whether the vessel is identified by IMO or HIN, then asks for its details.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterationTypePage : ContentPage
	{
		readonly VesselRegistration vesselRegistration;

		public RegisterationTypePage(VesselRegistration vesselRegistration)
		{
			this.vesselRegistration = vesselRegistration;
			InitializeComponent();
		}

		void ImoButtonClicked(object sender, EventArgs e)
		{
			PushToVesselInformationPage(true);
		}

		void HinButtonClicked(object sender, EventArgs e)
		{
			PushToVesselInformationPage(false);
		}

		void PushToVesselInformationPage(bool typeIMO)
		{
			vesselRegistration.TypeIMO = typeIMO;
			var vesselInformationPage = new VesselInformationPage(vesselRegistration);
			// Setting the binding context is what loads the registration's values into the page.
			vesselInformationPage.BindingContext = vesselRegistration;
			Navigation.PushAsync(vesselInformationPage);
		}
	}
}
