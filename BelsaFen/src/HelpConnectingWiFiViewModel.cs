/*
 * Help page model explaining how to join the vessel's WiFi, loading connectingWifi.html with four
 * translated steps. Its Connect button branches on the platform. On Android it opens the system
 * WiFi settings through IAppManager and pops the current tab's page without animation. On other
 * platforms it pushes a popup with WiFi selection instructions and leaves the help page open.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using BelsaFen.Pages;
using System;
using Rg.Plugins.Popup.Pages;

namespace BelsaFen
{
	public class HelpConnectingWiFiViewModel : HelpWebViewViewModel
	{
		public HelpConnectingWiFiViewModel()
		{
			var command = new Command(() =>
			{
				if (Device.RuntimePlatform == Device.Android)
				{
					OpenWiFiSetting();
					return;
				}

				PopUpWiFiInstructionDialogue();
			});

			Title = Localization.AppStrings.ConnectWiFiTitle;
			FileName = "connectingWifi.html";
			ButtonText = Localization.AppStrings.Connect;
			ButtonClickCommand = command;
			ReplaceSourceContentWithTranslation();
		}

		private void OpenWiFiSetting()
		{
			DependencyService.Get<IAppManager>().OpenWiFiSetting();
			(((Application.Current as App).MainTabbedPage.CurrentPage) as NavigationPage).PopAsync(false);
		}

		private void PopUpWiFiInstructionDialogue()
		{
			// The push is not awaited; the command returns before the popup appears.
			PopupNavigation.Instance.PushAsync(new WiFiSelectionInstructionsPage());
		}

		private void ReplaceSourceContentWithTranslation()
		{

			SourceContent = SourceContent.Replace("Go to phone settings and select WiFi", Localization.AppStrings.HelpConnectingWiFiStep1);
			SourceContent = SourceContent.Replace("Make sure WiFi is turned on", Localization.AppStrings.HelpConnectingWiFiStep2);
			SourceContent = SourceContent.Replace("Then select the vessel network that you want to join", Localization.AppStrings.HelpConnectingWiFiStep3);
			SourceContent = SourceContent.Replace("Then re-enter Link Pro and proceed with registration", Localization.AppStrings.HelpConnectingWiFiStep4);
		}
	}
}
