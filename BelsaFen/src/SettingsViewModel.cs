/*
 * Builds the settings list. SettingItem is a row with a title, detail text, icon and selectable
 * flag. SettingsViewModel fills an observable collection with Legal, Email, Language and Version
 * rows, in that order, and keeps the row objects. Keeping them lets a selection be matched by
 * reference, and lets OnAppearing refresh the email and language details when their edit pages
 * return. Legal opens the privacy policy in the user's language, while Email and Language push
 * their own view models.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BelsaFen.Utilities;
using System.Net.Http;
using BelsaFen.Models;
using BelsaFen.ViewModels;
using BelsaFen.Pages;

namespace BelsaFen
{
	public class SettingItem : BaseViewModel
    {
        string _detail { get; set; }
        public string Detail
        {
            get { return _detail; }
            set 
            {
                _detail = value;
                OnPropertyChanged();
                // DetailLabelIsVisible is derived from Detail, so bindings are told it changed
                // too. A null or empty detail, such as the Legal row's "", hides the label.
                OnPropertyChanged(nameof(DetailLabelIsVisible));
            }
        }

        public string ImageSource { get; set; }

        public bool AllowSelection { get; set; }

        /// <summary>
        /// Computed from Detail; setting Detail raises its change notification too.
        /// </summary>
        public bool DetailLabelIsVisible
        {
            get
            {
                return !string.IsNullOrEmpty(Detail);
            }
        }
    }


    public class SettingsViewModel : BaseViewModel
    {
		SettingItem LegalItem;
		SettingItem EmailItem;
		SettingItem VersionItem;
        SettingItem LanguageItem;

		public ObservableCollection<SettingItem> SettingItems { get; set; }

		public ICommand ItemSelectedCommand { get; set; }

		public bool DeselectCell
		{
			get
			{
				return true;
			}
		}

		public SettingsViewModel()
		{
			SettingItems = new ObservableCollection<SettingItem>();
			Title = Localization.AppStrings.SettingsPageTitle;
			SetupData();
			ItemSelectedCommand = new Command(ItemSelected);
		}

		public void OnAppearing()
		{
			RefreshData();
		}

		void SetupData()
		{
			LegalItem = AddSettingItem(Localization.AppStrings.Legal, "", "legal");
			EmailItem = AddSettingItem(Localization.AppStrings.EmailRecipient, Account.EmailRecipient, "mail");
			LanguageItem = AddSettingItem(Localization.AppStrings.Language, AppSettings.UserSelectedLanguage.Name, "language");
			SetupVersionItem();
		}

		void SetupVersionItem()
		{
			var appVersion = DependencyService.Get<IAppManager>().GetAppVersionNumber();
			string versionString = "v"+appVersion;
            // Selection is turned off here, and ItemSelected has no branch for this row; an app
            // version of 1.2.3 shows as "v1.2.3".
            VersionItem = AddSettingItem(Localization.AppStrings.Version, versionString, "info", false);
		}

		void RefreshData()
		{
			// Only the two rows editable on other pages are refreshed.
			EmailItem.Detail = Account.EmailRecipient;
            LanguageItem.Detail = AppSettings.UserSelectedLanguage.Name;
		}

		SettingItem AddSettingItem(string title, string detail, string imageSource, bool allowSelection = true)
		{
			var newItem = new SettingItem()
			{
				Title = title,
				Detail = detail,
				ImageSource = imageSource,
                AllowSelection = allowSelection
			};
			SettingItems.Add(newItem);
			return newItem;
		}

		void ItemSelected(object selectedItem)
		{
			// Matches by reference against the stored rows, so a null or unknown selection does
			// nothing.
			if (selectedItem == LegalItem)
				ViewLegal();
			if (selectedItem == EmailItem)
				ChangeEmail();
            if (selectedItem == LanguageItem)
                ChangeLanguage();
		}

		void ViewLegal()
		{
			var viewModel = new LegalViewModel(AppSettings.UserSelectedLanguage.IsoCode);
            var page = new WebViewPage();
			page.BindingContext = viewModel;
			NavigationManager.PushToPage(page);
		}

		void ChangeEmail()
		{
			NavigationManager.PushAsync<EmailRecipientViewModel>();
		}

        void ChangeLanguage()
        {
            NavigationManager.PushAsync<LanguageSelectionViewModel>();
        }
	}
}
