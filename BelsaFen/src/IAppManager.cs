/*
 * Declares app services: Wi-Fi settings, version and build numbers, and badge count.
 */
namespace BelsaFen
{
    public interface IAppManager
    {
        void OpenWiFiSetting();
        string GetAppVersionNumber();
        string GetAppBuildNumber();
        void SetAppBadge(int numOfBadges);
    }
}
