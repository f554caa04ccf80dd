/*
 * Backs a page shown when the phone is not on the target WiFi network, offering either to open
 * WiFi settings or to cancel. On iOS, OpenWifiSettingsCommand pushes a popup with joining
 * instructions. On Android it opens the system WiFi settings, and on other platforms it does
 * nothing. CancelCommand raises PopPage and then CancelAction, in that order.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using BelsaFen.Models;
using BelsaFen.Pages;
using Xamarin.Forms;

namespace BelsaFen.ViewModels
{
    public class WiFiConnectionProblemPageViewModel : BaseViewModel
    {
        public string TargetNetworkSSID { get; set; } //For displaying
        public WiFi TargetWiFi { get; set; } //wifi target network to connect to for rest of onboarding
        public ICommand OpenWifiSettingsCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public delegate Task<bool> ShowAlertHandler(string title, string message, string accept, string cancel);
        public event ShowAlertHandler ShowAlert;
        public delegate void PopPageDelegate();
        public event PopPageDelegate PopPage;
        public delegate void CancelActionHandler();
        public event CancelActionHandler CancelAction;

        public WiFiConnectionProblemPageViewModel(WiFi targetWiFi)
        {
            TargetWiFi = targetWiFi;
            // The SSID is copied once, so later changes to TargetWiFi.SSID do not update the
            // displayed name.
            TargetNetworkSSID = targetWiFi.SSID;
            OpenWifiSettingsCommand = new Command(PushToWiFiPage);
            CancelCommand = new Command(DoCancelAction);

        }

        bool IsTargetWiFiConnected()
        {
            return DependencyService.Get<INetworkManager>().WLANSSID().Equals(TargetWiFi.SSID);
        }

        void DoCancelAction()
        {
            // Both events are invoked without a null check, so the page must subscribe to each one
            // before the cancel command runs.
            PopPage();
            CancelAction();
        }

        void PushToWiFiPage()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    {
                        ShowiOSConnectionInstructionPage();
                        break;
                    }
                case Device.Android:
                    {
                        DeeplinkToAndroidWifiSettings();
                        break;
                    }
            }
        }

        void ShowiOSConnectionInstructionPage()
        {
            var page = new WiFiSelectionInstructionsPage();
            page.Disappearing += WiFiInstructionsPageOnDisappearing;
            // The handler is attached before the push so the popup can unhook it when dismissed.
            // The push itself is not awaited.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);
        }

        void DeeplinkToAndroidWifiSettings()
        {
            DependencyService.Get<IAppManager>().OpenWiFiSetting();
        }

        void WiFiInstructionsPageOnDisappearing(object sender, EventArgs e)
        {
            ((WiFiSelectionInstructionsPage)sender).Disappearing -= WiFiInstructionsPageOnDisappearing;
        }
    }
}
