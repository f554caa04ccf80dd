/*
 * A ViewCell subclass that adds no content or behaviour.
 */
using Xamarin.Forms;
namespace BelsaFen
{
	public class DisclosureCell: ViewCell
	{
		public DisclosureCell()
		{
		}
	}
}
