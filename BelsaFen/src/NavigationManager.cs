using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// Builds pages from their view models and decides where a new page goes: the login page and
	/// the tabs replace the MainPage, every other page is pushed onto the current tab.
	/// </summary>
	public class NavigationManager
	{
		public static NavigationManager SharedInstance { get; } = new NavigationManager();

		/// <summary>
		/// XViewModel gives the page type named XPage from this assembly, in any namespace;
		/// MainViewModel gives the MainTabbedPage. A new view model becomes its BindingContext.
		/// </summary>
		public Page GetPage<TViewModel>() where TViewModel : new()
		{
			Page page;
			if (typeof(TViewModel) == typeof(MainViewModel))
			{
				page = new MainTabbedPage();
			}
			else
			{
				page = (Page)Activator.CreateInstance(PageTypeFor(typeof(TViewModel)));
			}
			page.BindingContext = new TViewModel();
			return page;
		}

		public Task PushAsync<TViewModel>() where TViewModel : new()
		{
			// Signing out starts over on the login page, inside its own navigation.
			if (typeof(TViewModel) == typeof(LoginViewModel))
			{
				Application.Current.MainPage = new NavigationPage(GetPage<LoginViewModel>());
				return Task.CompletedTask;
			}
			// Signing in replaces the login navigation with the tabs.
			if (typeof(TViewModel) == typeof(MainViewModel))
			{
				Application.Current.MainPage = GetPage<MainViewModel>();
				return Task.CompletedTask;
			}
			return PushToPage(GetPage<TViewModel>());
		}

		/// <summary>
		/// Pushes onto the current tab's navigation when the tabs are shown, else onto the
		/// MainPage's navigation (the login page's NavigationPage before sign-in).
		/// </summary>
		public Task PushToPage(Page page)
		{
			var mainTabbedPage = Application.Current.MainPage as MainTabbedPage;
			if (mainTabbedPage != null)
			{
				return mainTabbedPage.CurrentPage.Navigation.PushAsync(page);
			}
			return Application.Current.MainPage.Navigation.PushAsync(page);
		}

		static Type PageTypeFor(Type viewModelType)
		{
			var viewModelName = viewModelType.Name;
			var pageName = viewModelName.Substring(0, viewModelName.Length - "ViewModel".Length) + "Page";
			var pageType = typeof(NavigationManager).GetTypeInfo().Assembly.DefinedTypes
				.First(type => type.Name == pageName && typeof(Page).GetTypeInfo().IsAssignableFrom(type));
			return pageType.AsType();
		}
	}
}
