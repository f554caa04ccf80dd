/*
 * Help page model that loads BoatSetup.html and replaces its three English power-on steps with
 * localized text. Replace matches exact text, so a reworded phrase in the HTML stays untranslated.
 */
namespace BelsaFen
{
	public class BoatSetupWebViewModel : HelpWebViewViewModel
	{
		public BoatSetupWebViewModel()
		{
			FileName = "BoatSetup.html";
			Title = Localization.AppStrings.BoatSetupTitle;
			ReplaceSourceContentWithTranslation();
		}

		private void ReplaceSourceContentWithTranslation()
		{
			SourceContent = SourceContent.Replace("Power on all boat systems", Localization.AppStrings.BoatSetupStep1);
			SourceContent = SourceContent.Replace("Make sure all networks and devices are turned on", Localization.AppStrings.BoatSetupStep2);
			SourceContent = SourceContent.Replace("Turn on any networked engine ignitions", Localization.AppStrings.BoatSetupStep3);
		}
	}
}
