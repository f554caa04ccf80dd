/*
 * One row of the language list. Title shows the language name. IsCheckMarkVisible raises
 * OnPropertyChanged on every set and starts true only for the language currently saved in
 * AppSettings.
 */
using System;
using BelsaFen.Models;
namespace BelsaFen.ViewModels
{
    public class LanguageViewModel : BaseViewModel
    {
        bool _isCheckMarkVisible { get; set; }
        public bool IsCheckMarkVisible
        {
            get { return _isCheckMarkVisible; }
            set
            {
                _isCheckMarkVisible = value; OnPropertyChanged(nameof(IsCheckMarkVisible));
            }
        }

        public Language Language { get; set; }

        public LanguageViewModel(Language language)
        {
            Title = language.Name;
            Language = language;
            IsCheckMarkVisible = language.Equals(Models.AppSettings.UserSelectedLanguage);
        }
    }
}
