// Stands in for Android.Provider.Settings: the actions that open system settings screens.
namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
	}
}
