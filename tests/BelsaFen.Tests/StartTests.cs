/*
 * These tests check the first page shown at start: the login page inside its navigation when
 * signed out, or the tabbed page when a sign-in was kept.
 */
using System.Linq;
using BelsaFen.Localization;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// The start from MainActivity.
	public class StartTests
	{
		[Fact]
		public void SignedOutStartsOnTheLoginPageInItsNavigation()
		{
			using (var app = new AppHarness())
			{
				app.Start();

				var login = AppHarness.WaitFor<LoginPage>();
				Assert.IsType<NavigationPage>(Application.Current.MainPage);
				Assert.IsType<LoginViewModel>(login.BindingContext);
			}
		}

		/// <summary>
		/// The three tabs each wrap their page in a NavigationPage, and Connect is shown first.
		/// </summary>
		[Fact]
		public void KeptSignInStartsOnTheThreeTabs()
		{
			using (var app = new AppHarness())
			{
				var tabs = app.StartSignedIn();

				Assert.Equal(new[] { AppStrings.Connect, AppStrings.PendingPageTitle, AppStrings.SettingsPageTitle }, tabs.Children.Select(t => t.Title));
				Assert.Equal(new[] { typeof(ConnectPage), typeof(PendingPage), typeof(SettingsPage) }, tabs.Children.Select(t => ((NavigationPage)t).RootPage.GetType()));
				AppHarness.WaitFor<ConnectPage>();
			}
		}
	}
}
