/*
 * Content view built wholly from its XAML, shown first by the connect page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelsaFen
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SearchingDevicesView : ContentView
	{
		public SearchingDevicesView ()
		{
			InitializeComponent ();
		}
	}
}
