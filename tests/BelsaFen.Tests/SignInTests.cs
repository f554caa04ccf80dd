/*
 * These tests drive the whole app through AppHarness: they start it, type into entries, press
 * buttons, answer dialogs and wait for pages to appear. AndroidHost.Stop followed by app.Start
 * acts as a restart, so assertions made after it check what survives in the static Account and
 * AppSettings. Start or StartSignedIn must come before any WaitFor. SignIn and StartSignedIn hand
 * back the tabbed page that the Settings helpers at the end navigate from.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;
using BelsaFen.Localization;
using BelsaFen.Models;
using BelsaFen.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace BelsaFen.Tests
{
	// Sign in, sign out, Settings and the legal page from MainActivity, against the services stand-in.
	public class SignInTests
	{
		/// <summary>
		/// The login button is enabled only while both fields are non-empty; clearing the user name
		/// disables it again.
		/// </summary>
		[Fact]
		public void SignInWithCertifierShowsTabsAndKeepsAccount()
		{
			using (var app = new AppHarness())
			{
				app.Start();
				var login = AppHarness.WaitFor<LoginPage>();
				var button = login.FindByName<Button>("LoginButton");
				Assert.False(button.IsEnabled);
				AppHarness.Type(login, "UserNameEntry", "certifier@example.com");
				Assert.False(button.IsEnabled);
				AppHarness.Type(login, "PasswordEntry", "secret1");
				Assert.True(button.IsEnabled);
				AppHarness.Type(login, "UserNameEntry", "");
				Assert.False(button.IsEnabled);

				app.SignIn();

				// Hud records progress-indicator calls in order: a spinner while signing in, then
				// its dismissal.
				Assert.Equal(new[] { "Spinner", "Dismiss" }, AppHarness.Screen.Hud);
				AssertAccount();
				AndroidHost.Stop();
				app.Start();
				Assert.IsType<MainTabbedPage>(Application.Current.MainPage);
				AssertAccount();
			}
		}

		/// <summary>
		/// After a certifier signs in, the user name also becomes the email recipient and
		/// certifying is allowed.
		/// </summary>
		static void AssertAccount()
		{
			Assert.Equal("certifier@example.com", Account.UserName);
			Assert.Equal("certifier@example.com", Account.EmailRecipient);
			Assert.True(Account.canCertifyVessels);
		}

		// The terms link before sign-in and the Settings legal row after it both show the policy in
		// the app's language, and the English one when the brand site has none for it.
		[Theory]
		[InlineData("fr-FR", "fr")]
		[InlineData("de-DE", "EN")]
		public void LegalPageShowsPolicyForAppLanguage(string deviceCulture, string shownCode)
		{
			// The culture is saved here and restored in finally so later tests keep the original
			// culture.
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(deviceCulture);
			try
			{
				using (var app = new AppHarness())
				{
					// fr-FR maps to the fr policy, while de-DE falls back to the English page,
					// whose code is the upper-case EN.
					var expected = AppSettings.BrandSiteUrl + "/globalassets/gdpr/data-privacy-policy-" + shownCode + ".htm";
					app.Start();
					var login = AppHarness.WaitFor<LoginPage>();
					foreach (var tap in login.FindByName<HyperTextLabel>("TermsLabel").GestureRecognizers.OfType<TapGestureRecognizer>())
					{
						tap.Command.Execute(null);
					}
					AssertLegalPage(expected);
					// The legal page is pushed onto the login navigation, which makes two pages.
					// It is popped before signing in.
					Assert.Equal(2, login.Navigation.NavigationStack.Count);
					login.Navigation.PopAsync();

					// The second route reaches the same page through the Legal row in Settings.
					var settings = OpenSettings(app.SignIn());
					TapRow(settings, AppStrings.Legal);
					AssertLegalPage(expected);
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
			}
		}

		static void AssertLegalPage(string expectedUrl)
		{
			var page = AppHarness.WaitFor<WebViewPage>();
			Assert.IsType<LegalViewModel>(page.BindingContext);
			var webView = page.FindByName<WebView>("webView");
			// The source URL is polled rather than read once, because it may be set after the page
			// appears.
			AppHarness.Until(() => (webView.Source as UrlWebViewSource)?.Url == expectedUrl, "the policy " + expectedUrl);
			Assert.Equal(AppStrings.Legal, page.Title);
		}

		/// <summary>
		/// "office@example" has no dot in its domain and is refused with an alert. Afterwards the
		/// same dialog reopens and the recipient is unchanged. A valid address updates the label,
		/// then the Settings row after popping back, and it survives a restart.
		/// </summary>
		[Fact]
		public void EmailRecipientRefusesBadAddressAndSavesGoodOne()
		{
			using (var app = new AppHarness())
			{
				var settings = OpenSettings(app.StartSignedIn());
				TapRow(settings, AppStrings.EmailRecipient);
				var page = AppHarness.WaitFor<EmailRecipientPage>();
				Assert.Equal("certifier@example.com", page.FindByName<Label>("CurrentRecipientLabel").Text);

				AppHarness.Press(page, "ChangeEmailButton");
				var dialog = AppHarness.Dialog(AppStrings.NewEmail);
				dialog.Input = "office@example";
				dialog.Press(AppStrings.Save);
				AppHarness.Dialog(AppStrings.InvalidEmailFormat).Press(AppStrings.OK);
				AppHarness.Until(() => AppHarness.Screen.OpenDialog == dialog, "the email dialog again");
				Assert.Equal("certifier@example.com", Account.EmailRecipient);

				dialog.Input = "office@example.com";
				dialog.Press(AppStrings.Save);
				AppHarness.Until(() => !dialog.IsOpen, "the dialog to close");
				Assert.Equal("office@example.com", page.FindByName<Label>("CurrentRecipientLabel").Text);
				page.Navigation.PopAsync();
				AppHarness.WaitFor<SettingsPage>();
				Assert.Equal("office@example.com", Row(settings, AppStrings.EmailRecipient).Detail);

				AndroidHost.Stop();
				app.Start();
				Assert.Equal("office@example.com", Account.EmailRecipient);
			}
		}

		[Fact]
		public void LanguageChangeAsksAndIsAppliedOnNextStart()
		{
			using (var app = new AppHarness())
			{
				var settings = OpenSettings(app.StartSignedIn());
				TapRow(settings, AppStrings.Language);
				var page = AppHarness.WaitFor<LanguageSelectionPage>();
				var list = page.FindByName<ListView>("LanguageListView");
				var model = (LanguageSelectionViewModel)page.BindingContext;
				var french = model.LanguageViewModels.Single(l => l.Language.Type == Language.LanguageEnum.French);
				Assert.Equal(new[] { Language.LanguageEnum.Auto }, Checked(model));

				AppHarness.Tap(list, french);
				AppHarness.Dialog(AppStrings.ChangeLanguageAlertTitle).Press(AppStrings.Cancel);
				// This lets pending UI work run so the unchanged checkmark is not checked too
				// early.
				AndroidHost.RunFor(TimeSpan.FromMilliseconds(200));
				Assert.Equal(new[] { Language.LanguageEnum.Auto }, Checked(model));
				Assert.Equal(Language.LanguageEnum.Auto, AppSettings.UserSelectedLanguage.Type);

				AppHarness.Tap(list, french);
				AppHarness.Dialog(AppStrings.ChangeLanguageAlertTitle).Press(AppStrings.OK);
				AppHarness.Until(() => french.IsCheckMarkVisible, "the checkmark on French");
				Assert.Equal(new[] { Language.LanguageEnum.French }, Checked(model));
				Assert.Equal(Language.LanguageEnum.French, AppSettings.UserSelectedLanguage.Type);
				// Properties are flushed before the stop so the restarted app reads French from
				// them.
				Application.Current.SavePropertiesAsync().Wait();

				AndroidHost.Stop();
				app.Start();
				// After the restart both the string resources and the UI culture are French, and
				// the Settings title uses the French resource.
				Assert.Equal("fr-FR", AppStrings.Culture.Name);
				Assert.Equal("fr-FR", CultureInfo.CurrentUICulture.Name);
				settings = OpenSettings((MainTabbedPage)Application.Current.MainPage);
				Assert.Equal("Français", Row(settings, AppStrings.Language).Detail);
				Assert.Equal(AppStrings.ResourceManager.GetString("SettingsPageTitle", new CultureInfo("fr-FR")), settings.Title);
			}
		}

		/// <summary>
		/// This returns the language of every row showing a checkmark. The tests expect exactly
		/// one.
		/// </summary>
		static Language.LanguageEnum[] Checked(LanguageSelectionViewModel model)
		{
			return model.LanguageViewModels.Where(l => l.IsCheckMarkVisible).Select(l => l.Language.Type).ToArray();
		}

		[Fact]
		public void LogoutFromSettingsReturnsToLoginSignedOut()
		{
			using (var app = new AppHarness())
			{
				var settings = OpenSettings(app.StartSignedIn());
				var manifest = XDocument.Load(Path.Combine(AppHarness.Root, "BelsaFen.Droid", "AndroidManifest.xml"));
				var versionName = manifest.Root.Attribute(XNamespace.Get("http://schemas.android.com/apk/res/android") + "versionName").Value;
				// The rows appear in this order, and the Version detail is "v" plus
				// android:versionName read from the Android manifest.
				Assert.Equal(new[] { AppStrings.Legal, AppStrings.EmailRecipient, AppStrings.Language, AppStrings.Version }, Rows(settings).Select(r => r.Title));
				Assert.Equal("v" + versionName, Row(settings, AppStrings.Version).Detail);

				var logout = Assert.Single(settings.ToolbarItems);
				Assert.Equal(AppStrings.Logout, logout.Text);
				((IMenuItemController)logout).Activate();

				// After confirming, the app returns to login with the sign-in and user name
				// cleared. It also starts signed out after a restart.
				AppHarness.Dialog(AppStrings.AlertTitleNoPermission).Press(AppStrings.OK);
				AppHarness.WaitFor<LoginPage>();
				Assert.False(LoginManager.LoggedIn());
				Assert.Null(Account.UserName);
				AndroidHost.Stop();
				app.Start();
				AppHarness.WaitFor<LoginPage>();
			}
		}

		// A wrong password, a user with neither permission or with no permission list, and the
		// services down each keep the login page with their own message.
		[Theory]
		[InlineData(true, "certifier@example.com", "wrong", "WrongCredentials")]
		[InlineData(true, "nobody@example.com", "secret3", "LogginResultAccountNotPermitted")]
		[InlineData(true, "nolist@example.com", "secret4", "LogginResultAccountNotPermitted")]
		[InlineData(false, "certifier@example.com", "secret1", "NetworkRequestError")]
		public void FailedSignInStaysOnLoginWithMessage(bool servicesUp, string user, string password, string messageKey)
		{
			// With servicesUp false the harness runs without the services, so the sign-in request
			// cannot succeed.
			using (var app = new AppHarness(servicesUp))
			{
				// The expected text is looked up by resource key in the app's current culture.
				var message = AppStrings.ResourceManager.GetString(messageKey, AppStrings.Culture);
				app.Start();
				var login = AppHarness.WaitFor<LoginPage>();
				AppHarness.Type(login, "UserNameEntry", user);
				AppHarness.Type(login, "PasswordEntry", password);
				AppHarness.Press(login, "LoginButton");

				if (servicesUp)
				{
					var alert = AppHarness.Dialog(message);
					// The alert offers only the OK button; null button slots are ignored.
					Assert.Equal(new[] { AppStrings.AlertCancelButtonOK }, alert.Buttons.Where(b => b != null));
					alert.Press(AppStrings.AlertCancelButtonOK);
					Assert.Equal(new[] { "Spinner", "Dismiss" }, AppHarness.Screen.Hud);
				}
				else
				{
					// With the services down there is no alert. The failure shows as an error in
					// the progress indicator instead.
					AppHarness.Until(() => AppHarness.Screen.Hud.Contains("Error: " + message), "the network error");
				}
				Assert.False(LoginManager.LoggedIn());
				Assert.Same(login, AppHarness.Screen.CurrentPage);
			}
		}

		static SettingsPage OpenSettings(MainTabbedPage tabs)
		{
			// Index 2 is the third tab, which StartTests shows to be Settings.
			tabs.CurrentPage = tabs.Children[2];
			return AppHarness.WaitFor<SettingsPage>();
		}

		static SettingItem[] Rows(SettingsPage settings)
		{
			return ((SettingsViewModel)settings.BindingContext).SettingItems.ToArray();
		}

		static SettingItem Row(SettingsPage settings, string title)
		{
			// Single throws if no row, or more than one row, has this title.
			return Rows(settings).Single(r => r.Title == title);
		}

		static void TapRow(SettingsPage settings, string title)
		{
			AppHarness.Tap(settings.FindByName<ListView>("settingsListView"), Row(settings, title));
		}
	}
}
