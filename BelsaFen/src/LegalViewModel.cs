/*
 * Web view model for the privacy policy page. The constructor builds a language-specific URL on
 * the brand site and starts a GET that is not awaited, to check whether that page exists. A 404
 * points Source at the English policy and a 200 uses the localized one. Any other status leaves
 * Source unchanged, and an exception skips the change notification.
 */
using System;
using System.Net.Http;

namespace BelsaFen
{
	public class LegalViewModel : WebViewViewModel
	{
		private string _languageCode;
		private string _url;

		public LegalViewModel(string languageCode)
		{
			this.Title = Localization.AppStrings.Legal;
			this._languageCode = languageCode;
			_url = BuildPrivacyPolicyUrl(Models.AppSettings.BrandSiteUrl, languageCode);
			CheckLegalVersionIsHosted();
		}

		private string BuildPrivacyPolicyUrl(string host, string languageCode)
		{
			// For example, the language code "de" gives host +
			// "/globalassets/gdpr/data-privacy-policy-de.htm".
			return host + "/globalassets/gdpr/data-privacy-policy-" + languageCode + ".htm";
		}

		private async void CheckLegalVersionIsHosted()
		{
			using (var client = new HttpClient())
			{
				try
				{
					var statusCode = (await client.GetAsync(_url)).StatusCode;

					//Fallback to English if legal for language is not available
					if (statusCode == System.Net.HttpStatusCode.NotFound)
					{
						var language = new Models.Language(Models.Language.LanguageEnum.English);
						Source = BuildPrivacyPolicyUrl(Models.AppSettings.BrandSiteUrl, language.IsoCode);
					}

					if (statusCode == System.Net.HttpStatusCode.OK)
					{
						Source = _url;
					}

					OnPropertyChanged("Source");
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
