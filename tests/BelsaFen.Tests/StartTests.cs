using System.Globalization;
using System.Linq;
using BelsaFen.Localization;
using BelsaFen.Models;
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

		[Fact]
		public void SavedLanguageIsAppliedAtStart()
		{
			using (var app = new AppHarness())
			{
				app.Start();
				AppSettings.UserSelectedLanguage = new Language(Language.LanguageEnum.French);
				Application.Current.SavePropertiesAsync().Wait();
				Android.Host.AndroidHost.Stop();

				app.Start();

				Assert.Equal("fr-FR", AppStrings.Culture.Name);
				Assert.Equal("fr-FR", CultureInfo.CurrentUICulture.Name);
				AppHarness.WaitFor<LoginPage>();
			}
		}
	}
}
