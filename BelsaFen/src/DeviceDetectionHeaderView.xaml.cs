/*
 * Header that shows whether a device was detected, using matching text and image, plus the current
 * WLAN SSID.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BelsaFen.Localization;

namespace BelsaFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceDetectionHeaderView : ContentView
	{
		public DeviceDetectionHeaderView()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The binding context must be a DeviceDetectionViewModel. Any other value makes the
			// cast null, and this line throws.
			if ((BindingContext as DeviceDetectionViewModel).DeviceFound)
			{
				deviceDetectionLabel.Text = AppStrings.DeviceDetected;
				deviceDetectionImage.Source = "big_done";
			}
			else
			{
				deviceDetectionLabel.Text = AppStrings.DeviceNotDetected;
				deviceDetectionImage.Source = "warning";
			}
            SetupSSIDLabel();
		}

        private void SetupSSIDLabel()
        {
            INetworkManager networkManager = DependencyService.Get<INetworkManager>();
			string ssid = networkManager.WLANSSID();
            ssidLabel.Text = ssid;
			// A null or empty SSID is shown as the not-connected text.
			if (string.IsNullOrEmpty(ssid))
            {
                ssidLabel.Text = AppStrings.NotConnected;
            }
        }
    }
}
