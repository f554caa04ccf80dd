using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// The signed-in screen: its tabs come from the MainViewModel set as BindingContext, and it
	/// tells that view model when it appears, disappears and changes tab.
	/// </summary>
	public class MainTabbedPage : TabbedPage
	{
		MainViewModel MainViewModel
		{
			get { return BindingContext as MainViewModel; }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			Children.Clear();
			foreach (var child in MainViewModel.GetTabbedPageChildren())
			{
				Children.Add(child);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			MainViewModel.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MainViewModel.OnDisappearing();
		}

		protected override void OnCurrentPageChanged()
		{
			base.OnCurrentPageChanged();
			MainViewModel.CurrentPageChanged(CurrentPage);
		}
	}
}
