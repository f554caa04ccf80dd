// Stand-in for the Rg.Plugins.Popup package (PopupPage and PopupNavigation.Instance).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
	/// <summary>
	/// A page shown above the app's pages through PopupNavigation rather than a NavigationPage.
	/// </summary>
	public class PopupPage : ContentPage
	{
	}
}

namespace Rg.Plugins.Popup.Services
{
	/// <summary>
	/// Keeps the shown popups, last pushed on top. A pushed popup gets the application as its
	/// parent (so its alerts reach the screen) and appears; a popped one disappears and is detached.
	/// </summary>
	public class PopupNavigation
	{
		public static PopupNavigation Instance { get; } = new PopupNavigation();

		readonly List<PopupPage> stack = new List<PopupPage>();

		public Task PushAsync(PopupPage page)
		{
			page.Parent = Application.Current;
			// Shown on screen, so its alerts reach the platform.
			page.IsPlatformEnabled = true;
			stack.Add(page);
			page.SendAppearing();
			return Task.CompletedTask;
		}

		public Task PopAsync()
		{
			var page = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			page.SendDisappearing();
			page.Parent = null;
			return Task.CompletedTask;
		}
	}
}
