/*
 * Gives buttons theme-coloured text, a matching thin rounded border and a transparent background.
 */
using Xamarin.Forms;

namespace BelsaFen
{
	public class MainButton: Button
	{
		public MainButton()
		{
			TextColor = Color.FromHex (ColorConstants.ThemeColor);
			// Copied once here, so later TextColor changes leave the border colour unchanged.
			BorderColor = TextColor;
			BorderWidth = 1;
			CornerRadius = 5;
			HeightRequest = 40;
			BackgroundColor = Color.Transparent;
		}
	}
}
