using System;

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

		/// <summary>
		/// Base of the sign-in and upload service; BELSAFEN_IDENTITY_URL overrides it when set.
		/// </summary>
		public static string IdentityServiceUrl
		{
			get
			{
				return EnvironmentOrDefault("BELSAFEN_IDENTITY_URL", "https://identityservice.example/api");
			}
		}

		/// <summary>
		/// Brand site that hosts the privacy policy pages; BELSAFEN_BRAND_URL overrides it when set.
		/// </summary>
		public static string BrandSiteUrl
		{
			get
			{
				return EnvironmentOrDefault("BELSAFEN_BRAND_URL", "https://www.marine-brand.example");
			}
		}

		// An unset or empty variable keeps the default.
		private static string EnvironmentOrDefault(string variable, string defaultValue)
		{
			var value = Environment.GetEnvironmentVariable(variable);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}
