/*
 * Lets the user view and change the email recipient stored on Account. The constructor fills the
 * localized labels and the current address. The button command opens an email-keyboard input
 * dialog with an empty starting value. Its callback checks the text with Validator.IsValidEmail:
 * bad input gets an alert and is rejected, and good input is stored and announced through a change
 * notification.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using BelsaFen.ViewModels;
using Xamarin.Forms.Internals;
using BelsaFen;
using System.Text.RegularExpressions;

namespace BelsaFen
{
	public class EmailRecipientViewModel : BaseViewModel
	{
		public string CurrentRecipientTitle { get; set; }

		public string CurrentRecipient { get; set; }

		public string ChangeEmailTitle { get; set; }

		public string ChangeEmailDetail { get; set; }

		public string ChangeEmailButtonText { get; set; }

		public ICommand ChangeEmailButtonCommand { get; set; }

		public EmailRecipientViewModel()
		{
			Setup();
		}

		void Setup()
		{
			Title = Localization.AppStrings.EmailRecipient;
			CurrentRecipientTitle = Localization.AppStrings.CurrentRecipient;
			CurrentRecipient = Account.EmailRecipient;
			ChangeEmailTitle = Localization.AppStrings.ChangeEmailTitle;
			ChangeEmailDetail = Localization.AppStrings.ChangeEmailDetail;
			ChangeEmailButtonText = Localization.AppStrings.ChangeEmailButtonText;
			ChangeEmailButtonCommand = new Command(() =>
			{
				
				DependencyService.Get<IDialogueManager>().ShowUserInputDialog(Localization.AppStrings.NewEmail,"", Localization.AppStrings.Cancel, Localization.AppStrings.Save, async (arg) =>
				{
					// Returning false tells the dialog the input was rejected, and nothing is
					// saved.
					if (!Validator.IsValidEmail(arg)) {
						await (Application.Current as App).MainTabbedPage.DisplayAlert(Localization.AppStrings.InvalidEmailFormat, null, null, Localization.AppStrings.OK);
						return false;
					}

				   	CurrentRecipient = arg;
					// The value is saved to the app properties and also kept locally. The
					// OnPropertyChanged below is needed because the auto-property setter raises no
					// notification.
					Account.EmailRecipient = arg;

					OnPropertyChanged("CurrentRecipient");
				
					return true;
				},EntryInputType.Email);
			});
		}
	}

	public class Validator
	{
		public static bool IsValidEmail(string email)
		{
			// Null or empty input returns false without running the regex.
			if (!string.IsNullOrEmpty(email)) {
				var match = Regex.Match(email, @"^([\w\.\-]+)@([\w\-]+)((\.[\w\-]+)*\.\w{2,})$");

				if (match.Success) {
					return true;
				}
			}

			return false;
		}
	}
}
