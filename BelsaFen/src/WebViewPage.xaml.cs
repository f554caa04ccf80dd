using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	/// <summary>
	/// Shows a WebViewViewModel: its HTML (SourceContent) when it has some, else its Source URL.
	/// A HelpWebViewViewModel with ButtonText also gets a button running ButtonClickCommand.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebViewPage : ContentPage
	{
		WebViewViewModel viewModel;

		public WebViewPage()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			viewModel = (WebViewViewModel)BindingContext;
			// The URL may arrive later, as LegalViewModel sets Source after checking the site.
			viewModel.PropertyChanged += ViewModelPropertyChanged;

			var helpViewModel = BindingContext as HelpWebViewViewModel;
			ActionButton.IsVisible = helpViewModel != null && !string.IsNullOrEmpty(helpViewModel.ButtonText);

			ShowSource();
		}

		void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Source")
			{
				ShowSource();
			}
		}

		void ShowSource()
		{
			if (!string.IsNullOrEmpty(viewModel.SourceContent))
			{
				webView.Source = new HtmlWebViewSource { Html = viewModel.SourceContent };
			}
			else if (viewModel.Source != null)
			{
				webView.Source = viewModel.Source;
			}
		}
	}
}
