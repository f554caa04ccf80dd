using System.Globalization;
using BelsaFen.Models;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// Starts on the tabs when signed in, else on the login page, in the language the user chose.
	/// </summary>
	public class App : Application
	{
		/// <summary>
		/// False while the app sleeps in the background.
		/// </summary>
		public bool isInForeground { get; set; }

		public MainTabbedPage MainTabbedPage
		{
			get { return MainPage as MainTabbedPage; }
		}

		public App()
		{
			ApplySelectedLanguage();

			var navigationManager = NavigationManager.SharedInstance;
			MainPage = LoginManager.LoggedIn() ? navigationManager.GetPage<MainViewModel>() : new NavigationPage(navigationManager.GetPage<LoginViewModel>());
		}

		/// <summary>
		/// Auto follows the phone's culture; any other choice uses its own culture name.
		/// </summary>
		void ApplySelectedLanguage()
		{
			var language = AppSettings.UserSelectedLanguage;
			var localize = DependencyService.Get<ILocalize>();
			var culture = language.Type == Language.LanguageEnum.Auto ? localize.GetCurrentCultureInfo() : new CultureInfo(language.CultureInfoName);
			Localization.AppStrings.Culture = culture;
			localize.SetLocale(culture);
		}

		protected override void OnStart()
		{
			isInForeground = true;
			if (LoginManager.LoggedIn())
			{
				DataManager.SharedInstance.ExcuteNetworkTasks();
			}
		}

		protected override void OnSleep()
		{
			isInForeground = false;
			MessagingCenter.Send(this, "OnSleep");
		}

		protected override void OnResume()
		{
			// Set before the message, since subscribers check it.
			isInForeground = true;
			MessagingCenter.Send(this, "OnResume");
			if (LoginManager.LoggedIn())
			{
				DataManager.SharedInstance.ExcuteNetworkTasks();
			}
		}
	}
}
