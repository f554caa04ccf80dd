/*
 * Settings screen bound to a new SettingsViewModel; it forwards each appearance to that view model
 * and offers a toolbar item that logs out and opens the login view model.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelsaFen.Localization;

namespace BelsaFen
{
	public partial class SettingsPage : ContentPage
	{
		public SettingsPage()
		{
			InitializeComponent();
			BindingContext = new SettingsViewModel();

			SetupLogoutButton();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			(BindingContext as SettingsViewModel).OnAppearing();
		}

		void SetupLogoutButton()
		{
			// The empty string is the toolbar item's icon, so only the localized logout text
			// shows.
			ToolbarItems.Add(new ToolbarItem(AppStrings.Logout, "", () =>
			{
				LoginManager.Logout();
				NavigationManager.SharedInstance.PushAsync<LoginViewModel>();
			}));
		}
	}
}
