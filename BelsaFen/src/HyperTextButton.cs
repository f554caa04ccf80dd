/*
 * Transparent-background button whose text uses the ColorConstants theme colour.
 */
using Xamarin.Forms;

namespace BelsaFen
{
	public class HyperTextButton:BorderlessButton
	{
		public HyperTextButton()
		{
			TextColor = Color.FromHex(ColorConstants.ThemeColor);
		}
	}
}
