using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelsaFen.ViewModels;

namespace BelsaFen
{
	/// <summary>
	/// Takes the owner's details into the registration, then shows the overview to confirm.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OwnerDetailsPage : ContentPage
	{
		readonly VesselRegistration vesselRegistration;

		public OwnerDetailsPage(VesselRegistration vesselRegistration)
		{
			this.vesselRegistration = vesselRegistration;
			InitializeComponent();

			// Values already given are shown again when the page is reached a second time.
			OwnerNameEntry.Text = vesselRegistration.OwnerName;
			OwnerEmailEntry.Text = vesselRegistration.OwnerEmail;
			OwnerPhoneEntry.Text = vesselRegistration.OwnerPhone;
			OwnerAddressEntry.Text = vesselRegistration.OwnerAddress;
		}

		void NextButtonClicked(object sender, EventArgs e)
		{
			vesselRegistration.OwnerName = OwnerNameEntry.Text;
			vesselRegistration.OwnerEmail = OwnerEmailEntry.Text;
			vesselRegistration.OwnerPhone = OwnerPhoneEntry.Text;
			vesselRegistration.OwnerAddress = OwnerAddressEntry.Text;

			var confirmationPage = new ConfirmationPage(vesselRegistration);
			confirmationPage.BindingContext = new CertificationDetailsConfirmationViewModel(vesselRegistration);
			Navigation.PushAsync(confirmationPage);
		}
	}
}
