using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Shows the current email recipient on an EmailRecipientViewModel and lets the user change it.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmailRecipientPage : ContentPage
	{
		public EmailRecipientPage()
		{
			InitializeComponent();
		}
	}
}
