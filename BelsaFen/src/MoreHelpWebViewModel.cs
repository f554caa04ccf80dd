/*
 * Sets MoreHelp.html as the help file and swaps two fixed English sentences in its content for
 * localized strings; Replace changes only exact matches, so reworded HTML stays untranslated.
 */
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
			SourceContent = SourceContent.Replace("Have you tried our trouble shooting prompts, on the previous page?", Localization.AppStrings.MoreHelpStep1);
			SourceContent = SourceContent.Replace("If you have and you still need further assistance, Please contact Welmelio support.", Localization.AppStrings.MoreHelpStep2);
		}
	}
}
