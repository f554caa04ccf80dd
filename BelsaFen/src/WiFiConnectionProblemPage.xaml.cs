using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelsaFen.Models;
using BelsaFen.ViewModels;

namespace BelsaFen
{
	/// <summary>
	/// Shown when the phone is not on the vessel's Wi-Fi: offers the Wi-Fi settings, or cancels
	/// the registration back to the root of the tab.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WiFiConnectionProblemPage : ContentPage
	{
		/// <summary>
		/// The navigation of the NavigationPage holding this page, kept when the page pops itself,
		/// because a popped page's own Navigation no longer reaches that stack.
		/// </summary>
		INavigation flowNavigation;

		public WiFiConnectionProblemPage(WiFi targetWiFi)
		{
			InitializeComponent();

			var viewModel = new WiFiConnectionProblemPageViewModel(targetWiFi);
			viewModel.ShowAlert += DisplayAlert;
			viewModel.PopPage += PopPage;
			viewModel.CancelAction += LeaveRegistration;
			BindingContext = viewModel;
		}

		void PopPage()
		{
			flowNavigation = ((NavigationPage)Parent).Navigation;
			Navigation.PopAsync();
		}

		void LeaveRegistration()
		{
			flowNavigation.PopToRootAsync();
		}
	}
}
