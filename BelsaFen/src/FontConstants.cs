/*
 * Shared font sizes, kept as strings, for detection headers and cell details.
 */
using Xamarin.Forms;
using BelsaFen.Localization;

namespace BelsaFen
{
	public class FontConstants
	{
		public const string DeviceDetectionHeaderLabelFontSize = "18";
		public const string CellDetailLabelFontSize = "14";
	}
}
