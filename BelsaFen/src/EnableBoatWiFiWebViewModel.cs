/*
 * Help page model for EnablingBoatWifi.html that replaces four English WiFi setup steps with
 * localized text. Its first phrase also appears on the other MFD help pages, and each page maps it
 * to its own translation key.
 */
namespace BelsaFen
{
	public class EnableBoatWiFiWebViewModel : HelpWebViewViewModel
	{
		public EnableBoatWiFiWebViewModel()
		{
			FileName = "EnablingBoatWifi.html";
			Title = Localization.AppStrings.BoatWifiIsEnabled;
			ReplaceSourceContentWithTranslation();
		}

		private void ReplaceSourceContentWithTranslation()
		{
			SourceContent = SourceContent.Replace("On your MFD select settings", Localization.AppStrings.EnableBoatWiFiSetup1);
			SourceContent = SourceContent.Replace("Then select wireless", Localization.AppStrings.EnableBoatWiFiSetup2);
			SourceContent = SourceContent.Replace("Then turn on internal wireless", Localization.AppStrings.EnableBoatWiFiSetup3);
			SourceContent = SourceContent.Replace("Go to the settings on your phone and search for your newly enabled WiFi", Localization.AppStrings.EnableBoatWiFiSetup4);
		}
	}
}
