using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Shown on the connect tab when no MFD is found: each link opens a help page, one of which
	/// connects to an MFD by IP address.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceNotDetectedView : ContentView
	{
		public DeviceNotDetectedView()
		{
			InitializeComponent();
		}

		void BoatSetupButtonClicked(object sender, EventArgs e)
		{
			PushWebViewPage(new BoatSetupWebViewModel());
		}

		void EnableBoatWiFiButtonClicked(object sender, EventArgs e)
		{
			PushWebViewPage(new EnableBoatWiFiWebViewModel());
		}

		void HelpConnectingWiFiButtonClicked(object sender, EventArgs e)
		{
			PushWebViewPage(new HelpConnectingWiFiViewModel());
		}

		void AddManuallyButtonClicked(object sender, EventArgs e)
		{
			PushWebViewPage(new AddManuallyWebViewModel());
		}

		void MoreHelpButtonClicked(object sender, EventArgs e)
		{
			PushWebViewPage(new MoreHelpWebViewModel());
		}

		void PushWebViewPage(WebViewViewModel viewModel)
		{
			var page = new WebViewPage();
			page.BindingContext = viewModel;
			NavigationManager.SharedInstance.PushToPage(page);
		}
	}
}
