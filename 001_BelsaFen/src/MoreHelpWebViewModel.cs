namespace BelsaFen
{
	public class MoreHelpWebViewModel : HelpWebViewViewModel
	{
		public MoreHelpWebViewModel()
		{
			FileName = "MoreHelp.html";
			Title = Localization.AppStrings.Help;
			ReplaceSourceContentWithTranslation();
		}

		private void ReplaceSourceContentWithTranslation()
		{
			// These lines use the BoatSetup step strings, so this page shows the same translations
			// as the first two boat setup steps.
			SourceContent = SourceContent.Replace("Have you tried our trouble shooting prompts, on the previous page?", Localization.AppStrings.BoatSetupStep1);
			SourceContent = SourceContent.Replace("If you have and you still need further assistance, Please contact Welmelio support.", Localization.AppStrings.BoatSetupStep2);
		}
	}
}
