using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Sign-in page on a LoginViewModel; the Login button follows IsLoginButtonEnabled, which is
	/// checked again on every change of either field.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
		public LoginPage()
		{
			InitializeComponent();
		}

		void EntryTextChanged(object sender, TextChangedEventArgs e)
		{
			// The two-way bindings have already written the new text to the view model.
			(BindingContext as LoginViewModel)?.ValidateCommand.Execute(null);
		}
	}
}
