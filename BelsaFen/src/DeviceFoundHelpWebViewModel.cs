/*
 * Help page model for Help.html that swaps the English heading and three steps about finding a
 * device's wireless name and IP for localized strings. Each Replace is an exact, case-sensitive
 * match, so changing the HTML wording stops that translation without any error.
 */
namespace BelsaFen
{
	public class DeviceFoundHelpWebViewModel : HelpWebViewViewModel
	{
		public DeviceFoundHelpWebViewModel()
		{
			FileName = "Help.html";
			Title = Localization.AppStrings.Help;
			ReplaceSourceContentWithTranslation();
		}

		private void ReplaceSourceContentWithTranslation()
		{
			SourceContent = SourceContent.Replace("Obtaining wireless name and /or Ip:", Localization.AppStrings.DeviceFoundHelpTitle);
			SourceContent = SourceContent.Replace("On your MFD select settings", Localization.AppStrings.DeviceFoundHelpStep1);
			SourceContent = SourceContent.Replace("Then select wireless", Localization.AppStrings.DeviceFoundHelpStep2);
			SourceContent = SourceContent.Replace("Then click wireless devices to view the wireless name and Ip", Localization.AppStrings.DeviceFoundHelpStep3);
		}
	}
}
