using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// Editor whose Placeholder (inherited from InputView, bindable) is shown as the native hint by
	/// the platform renderer, drawn in the shared placeholder colour.
	/// </summary>
	public class PlaceholderEditor : Editor
	{
		public PlaceholderEditor()
		{
			PlaceholderColor = Color.FromHex(ColorConstants.Placeholder);
		}
	}
}
