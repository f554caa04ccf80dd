/*
 * Describes one selectable app language. The constructor fills the culture name, display name and
 * ISO code from a fixed table keyed by LanguageEnum. AppSettings stores only the enum as an int
 * and rebuilds a Language from it, and equality and hashing use Type alone.
 */
using System.Globalization;
using BelsaFen.Localization;

namespace BelsaFen.Models
{
	public class Language
	{
		public Language(LanguageEnum languageEnum)
		{
			Setup(languageEnum);
		}

		public string CultureInfoName { get; set; }

		public string Name { get; set; }

		public string IsoCode { get; set; }

		public LanguageEnum Type { get; set; }


		private void Setup(LanguageEnum languageEnum)
		{
			Type = languageEnum;

			switch (languageEnum)
			{
				// Auto has an empty culture name and takes its code from the current culture. An
				// English device gives "en" in lowercase, unlike the uppercase codes set below.
				case LanguageEnum.Auto:
					CultureInfoName = "";
					Name = AppStrings.Auto;
					IsoCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
					break;

				case LanguageEnum.English:
					CultureInfoName = "en-NZ";
					Name = "English";
					IsoCode = "EN";
					break;

				case LanguageEnum.French:
					CultureInfoName = "fr-FR";
					Name = "Français";
					IsoCode = "FR";
					break;

				case LanguageEnum.Italian:
					CultureInfoName = "it-IT";
					Name = "Italiano";
					IsoCode = "IT";
					break;

				case LanguageEnum.Swedish:
					CultureInfoName = "sv-SE";
					Name = "Svenska";
					IsoCode = "SV";
					break;

				case LanguageEnum.Finnish:
					CultureInfoName = "fi-FI";
					Name = "Suomi";
					IsoCode = "FI";
					break;

				case LanguageEnum.Spanish:
					CultureInfoName = "es-ES";
					Name = "Español";
					IsoCode = "ES";
					break;

				case LanguageEnum.German:
					CultureInfoName = "de-DE";
					Name = "Deutsche";
					IsoCode = "DE";
					break;

				case LanguageEnum.Norwegian:
					CultureInfoName = "nb-NO";
					Name = "Norsk";
					IsoCode = "NO";
					break;

				case LanguageEnum.Polish:
					CultureInfoName = "pl";
					Name = "Polish";
					IsoCode = "PL";
					break;

				case LanguageEnum.Dutch:
					CultureInfoName = "nl";
					Name = "Dutch";
					IsoCode = "NL";
					break;

				// A value outside the listed members, such as a stored int of 11, reaches this
				// branch, and the constructor throws.
				default:
					throw new System.NotImplementedException("Missing Case");
			}
		}

		public override bool Equals(object obj)
		{
			return this.Type == (obj as Language).Type;
		}

		public override int GetHashCode()
		{
			return this.Type.GetHashCode();
		}

		/// <summary>
		/// AppSettings saves (int)Type, so inserting or reordering members changes which language a
		/// previously saved value loads.
		/// </summary>
		public enum LanguageEnum
		{
			Auto,
			English,
			French,
			Italian,
			Swedish,
			Finnish,
			Spanish,
			German,
			Norwegian,
			Polish,
			Dutch,
		}

	}
}
