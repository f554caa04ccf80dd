using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Popup with the steps for joining the boat's Wi-Fi by hand; OK closes it.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WiFiSelectionInstructionsPage : PopupPage
	{
		public WiFiSelectionInstructionsPage()
		{
			InitializeComponent();
		}

		void OkButtonClicked(object sender, EventArgs e)
		{
			PopupNavigation.Instance.PopAsync();
		}
	}
}
