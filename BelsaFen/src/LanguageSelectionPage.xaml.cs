using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Lists the languages of a LanguageSelectionViewModel with a checkmark on the saved one.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LanguageSelectionPage : ContentPage
	{
		public LanguageSelectionPage()
		{
			InitializeComponent();
		}
	}
}
