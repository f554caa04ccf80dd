using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Shown on the connect tab once an MFD is found: the user confirms the vessel's Wi-Fi, which
	/// ConnectViewModel receives as "VesselConfirmed".
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceDetectedView : ContentView
	{
		public DeviceDetectedView()
		{
			InitializeComponent();
		}

		void ConfirmButtonClicked(object sender, EventArgs e)
		{
			MessagingCenter.Send(this, "VesselConfirmed");
		}

		void HelpButtonClicked(object sender, EventArgs e)
		{
			var page = new WebViewPage();
			page.BindingContext = new DeviceFoundHelpWebViewModel();
			NavigationManager.SharedInstance.PushToPage(page);
		}
	}
}
