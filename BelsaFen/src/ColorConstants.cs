/*
 * Holds the app's UI colours as hex strings in compile-time constants, which pages turn into
 * colours with Color.FromHex, as PendingPage does for its no-internet bar.
 */
namespace BelsaFen
{
	public class ColorConstants
	{
		public const string GroupTableViewBackground = "#EFEFF4";
		public const string iOSNavigationBarColor = "#F9F9F9";
		public const string ControlBorder = "#D5D5D5";
		public const string Placeholder = "#AFAFAF";
		public const string LightGreen = "#42B283";
		public const string LightPink = "#FF534F";
		public const string LightOrange = "#FF9100";
		public const string LightBlue = "#14546D";
		public const string LightGray = "#8E8E93";
		public const string HyperTextBlue = "#1A87FF";
		public const string NotificationViewColor = "#12467A";
		public const string NoInternetBarColor = "#333333";
		public const string DeviceDetectionHeaderWiFiLabel = "#F6F6FF";
		public const string CellDetailLabel = "#8E8E93";
		public const string DetailLabelTextColor = "#757575";

		/// <summary>
		/// Has the same value as NotificationViewColor, but the two are separate constants, so
		/// changing one leaves the other as it is.
		/// </summary>
		public const string ThemeColor = "#12467A";

		/// <summary>
		/// This pair gives the connected and disconnected Wi-Fi states their green and red.
		/// </summary>
		public const string WifiConnectedColor = "#4CD964";
		public const string WifiDisconnectedColor = "#FF3B30";
	}
}
