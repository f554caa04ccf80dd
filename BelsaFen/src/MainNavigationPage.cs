using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// One tab: a navigation stack whose Title and icon label the tab.
	/// </summary>
	public class MainNavigationPage : NavigationPage
	{
		public MainNavigationPage(Page root, string title, string icon) : base(root)
		{
			Title = title;
			IconImageSource = icon;
		}

		/// <summary>
		/// Title of the page now on top of this tab's stack.
		/// </summary>
		public string PageTitle
		{
			get { return CurrentPage.Title; }
			set { CurrentPage.Title = value; }
		}
	}
}
