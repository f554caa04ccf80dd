using BelsaFen.Models;

using static BelsaFen.Models.Language;

using BelsaFen.Utilities;

namespace BelsaFen.Models
{
	public class AppSettings
	{
		private const string ApplicationPropertyKeySelectedLanguageValue = "ApplicationPropertyKeySelectedLanguageValue";

		public static Language UserSelectedLanguage
		{
			get
			{
				if (!ApplicationPropertyManager.ValueExists(ApplicationPropertyKeySelectedLanguageValue))
				{
					return new Language(LanguageEnum.Auto);
				}
				return new Language(
					(LanguageEnum)(int)ApplicationPropertyManager.GetValue(
						ApplicationPropertyKeySelectedLanguageValue
					)
				);
			}
			set
			{
				ApplicationPropertyManager.SetValue(ApplicationPropertyKeySelectedLanguageValue, (int)value.Type);
			}
		}
	}
}
