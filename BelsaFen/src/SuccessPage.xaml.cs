using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Ends a registration: shows which vessel was saved and announces
	/// "CertifyVesselCompletetd" so the pending list and badges refresh.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SuccessPage : ContentPage
	{
		public SuccessPage(VesselRegistration vesselRegistration)
		{
			InitializeComponent();
			BindingContext = vesselRegistration;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			MessagingCenter.Send(this, "CertifyVesselCompletetd");
		}

		void DoneButtonClicked(object sender, EventArgs e)
		{
			// The root of the tab is the connect page, still showing the vessel options.
			Navigation.PopToRootAsync();
		}
	}
}
