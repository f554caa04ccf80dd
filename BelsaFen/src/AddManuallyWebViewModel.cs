/*
 * Help page model for connecting to an MFD by typing its IP address. The constructor loads
 * AddManually.html through the inherited FileName setter, swaps its English steps for localized
 * text, and wires the page button to a command. That command prefills an input dialog with the
 * last address stored in application properties. It saves whatever is submitted, then tries a TCP
 * connect while a spinner shows. On success it pops the current tab's page and sends
 * MFDManuallyConnected with the address.
 */
using System;

using Xamarin.Forms;

namespace BelsaFen
{
	public class AddManuallyWebViewModel : HelpWebViewViewModel
	{
		public AddManuallyWebViewModel()
		{
			FileName = "AddManually.html";
			Title = Localization.AppStrings.AddDeviceManuallyTitle;
			ReplaceSourceContentWithTranslation();
			ButtonText = Localization.AppStrings.ConnectManually;
			ButtonClickCommand = ButtonClickedCommand();
		}

		private Command ButtonClickedCommand()
		{
			return new Command((obj) =>
				{
					var ip = "";
					if (Application.Current.Properties.ContainsKey("ApplicationPropertiesKeyManuallyConnectedIP"))
					{
						ip = (string)(Application.Current.Properties["ApplicationPropertiesKeyManuallyConnectedIP"]);
					}
					DependencyService.Get<IDialogueManager>().ShowUserInputDialog(Localization.AppStrings.EnterIPAddress, null, Localization.AppStrings.Cancel, Localization.AppStrings.Connect, ip, async (string arg) =>
					{
						// The address is saved before the connect attempt, so even an entry that
						// fails becomes the next prefill.
						Application.Current.Properties ["ApplicationPropertiesKeyManuallyConnectedIP"] = arg;
						await Application.Current.SavePropertiesAsync();
						bool catchedException = false;
						try
						{
						   	DependencyService.Get<IProgressHUD>().ShowSpinner();
							await DependencyService.Get<ISocketManager>().TCPConnectToMFD(arg);
							DependencyService.Get<IProgressHUD>().Dismiss();
							await ((Application.Current as App).MainTabbedPage.CurrentPage as NavigationPage).PopAsync();
							MessagingCenter.Send(this, "MFDManuallyConnected", arg);
						}
						catch (FormatException)
						{
							// A badly formed address gets its own message; this catch must stay
							// ahead of the general one, which handles every other failure,
							// including one from PopAsync.
							catchedException = true;
							DependencyService.Get<IProgressHUD>().Dismiss();
							await (Application.Current as App).MainTabbedPage.DisplayAlert(Localization.AppStrings.InvalidIPAddressFormat, null, null, Localization.AppStrings.OK);
						}
						catch (Exception)
						{
							catchedException = true;
							DependencyService.Get<IProgressHUD>().Dismiss();
							await (Application.Current as App).MainTabbedPage.DisplayAlert(Localization.AppStrings.CantConnectToMFD, null, null, Localization.AppStrings.OK);
						}
						// True only when the connect, dismiss and page pop all completed without
						// throwing.
						return !catchedException;
					},EntryInputType.Default);
				});
		}

		private void ReplaceSourceContentWithTranslation()
		{
			SourceContent = SourceContent.Replace("On your MFD select settings", Localization.AppStrings.AddDeviceManuallyStep1);
			SourceContent = SourceContent.Replace("Then select network", Localization.AppStrings.AddDeviceManuallyStep2);
			SourceContent = SourceContent.Replace("Then select info", Localization.AppStrings.AddDeviceManuallyStep3);
			SourceContent = SourceContent.Replace("Finally, click the link below and enter the IP address seen on the MF", Localization.AppStrings.AddDeviceManuallyStep4);
		}
	}
}
