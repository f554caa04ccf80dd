/*
 * Lists one row per value of Language.LanguageEnum and lets the user switch the app's language.
 * Tapping a row runs CellSelectedCommand. If that row's language differs from the saved one, a
 * confirmation alert is shown on the main thread. Only when the user confirms is the choice stored
 * in AppSettings and the check mark moved to that row. The constructor also fills three diagnostic
 * strings (the stored choice, the phone's regional culture and the displayed culture), which are
 * hidden by default through ShowLanguageDiagnostics.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelsaFen.Models;
using Xamarin.Forms;


namespace BelsaFen.ViewModels
{
    public class LanguageSelectionViewModel : BaseViewModel
    {
        public ICommand CellSelectedCommand { get; set; }
        public ObservableCollection<LanguageViewModel> LanguageViewModels { get; set; } = new ObservableCollection<LanguageViewModel>();

        public string SelectedLanguage { get; set; }
        public string PhonesRegionalLanguageCulture { get; set; }
        public string CurrentDisplayedLangauge { get; set; }
        public bool DeselectCell { get; set; } = true;
        public bool ShowLanguageDiagnostics { get; set; }

        public LanguageSelectionViewModel()
        {
            Title = Localization.AppStrings.Language;

            SetupLanguageViewModels();
            CellSelectedCommand = new Command(ItemSelected);

            var languageName = Models.AppSettings.UserSelectedLanguage.CultureInfoName;
            // An empty culture name is shown as "NONE selected" so that the diagnostic line is
            // never blank.
            languageName = languageName.Length > 0 ? languageName : "NONE selected";
            SelectedLanguage = $"Current app selected lang: {languageName}";
            PhonesRegionalLanguageCulture = $"Regional Culture: {DependencyService.Get<ILocalize>().RegionalCulture()}";
            CurrentDisplayedLangauge = $"Displayed lang: {CultureInfo.CurrentCulture.TwoLetterISOLanguageName}";

            ShowLanguageDiagnostics = false;
        }

        void ItemSelected(object selectedItem)
        {
            // Any item that is not a LanguageViewModel gives null here, and the Language access
            // below then throws.
            var selectedLanguageViewModel = selectedItem as LanguageViewModel;

            // Tapping the language that is already saved returns before any alert is shown.
            if (selectedLanguageViewModel.Language.Equals(Models.AppSettings.UserSelectedLanguage))
            {
                return;
            }

            // The alert runs on the UI thread, and ItemSelected returns before the user answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await ShowLanugageSelectedConfirmationAlert() == false)
                {
                    return;
                }

                SaveLanguageSelection(selectedLanguageViewModel.Language);
                ShowCheckMarkOnSelectedLanguage(selectedLanguageViewModel);
            });
        }

        void ShowCheckMarkOnSelectedLanguage(LanguageViewModel selectedLanguage)
        {
            foreach (var languageViewModel in LanguageViewModels)
            {
                // Clearing every row first keeps exactly one check mark visible.
                languageViewModel.IsCheckMarkVisible = false;
            }

            selectedLanguage.IsCheckMarkVisible = true;
        }

        private Task<bool> ShowLanugageSelectedConfirmationAlert()
        {
            return App.Current.MainPage.DisplayAlert(Localization.AppStrings.ChangeLanguageAlertTitle,
                Localization.AppStrings.ChangeLanguageAlertMessage,
                Localization.AppStrings.OK,
                Localization.AppStrings.Cancel);
        }

        void SaveLanguageSelection(Language language)
        {
            Models.AppSettings.UserSelectedLanguage = language;
        }

        void SetupLanguageViewModels()
        {
            // Rows follow the enum's members in ascending value order, one row per member.
            var all = Enum.GetValues(typeof(Language.LanguageEnum)).Cast<Language.LanguageEnum>();
            foreach (var language in all)
            {
                LanguageViewModels.Add(new LanguageViewModel(new Language(language)));
            }
        }
    }
}
