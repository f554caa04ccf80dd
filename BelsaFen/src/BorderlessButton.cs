/*
 * A Xamarin.Forms button whose background starts out transparent.
 */
namespace BelsaFen
{
	public class BorderlessButton : Xamarin.Forms.Button
	{
		public BorderlessButton()
		{
			this.BackgroundColor = Xamarin.Forms.Color.Transparent;
		}
	}
}
