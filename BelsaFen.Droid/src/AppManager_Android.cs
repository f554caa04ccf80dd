using Android.App;
using Android.Content;
using BelsaFen.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppManager_Android))]

namespace BelsaFen.Droid
{
    /// <summary>
    /// Wi-Fi settings, the version and build from the package manifest, and the app badge.
    /// </summary>
    public class AppManager_Android : IAppManager
    {
        /// <summary>
        /// The badge is the number of one silent notification kept under this tag.
        /// </summary>
        private const string kBadgeNotificationTag = "AppBadge";
        private const int kBadgeNotificationID = 0;

        public void OpenWiFiSetting()
        {
            var intent = new Intent(Android.Provider.Settings.ActionWifiSettings);
            // Started from the application context, so it needs a task of its own.
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// versionName from AndroidManifest.xml, for example "1.0".
        /// </summary>
        public string GetAppVersionNumber()
        {
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        /// <summary>
        /// versionCode from AndroidManifest.xml, for example "1".
        /// </summary>
        public string GetAppBuildNumber()
        {
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }

        /// <summary>
        /// Shows the count as the number of a silent notification; 0 removes it.
        /// </summary>
        public void SetAppBadge(int numOfBadges)
        {
            var context = Android.App.Application.Context;
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;

            if (numOfBadges <= 0)
            {
                notificationManager.Cancel(kBadgeNotificationTag, kBadgeNotificationID);
                return;
            }

            // No defaults are set, so the badge update makes no sound or vibration.
            var notification = new Notification.Builder(context)
                .SetSmallIcon(Resource.Drawable.logo_image)
                .SetNumber(numOfBadges)
                .Build();

            notificationManager.Notify(kBadgeNotificationTag, kBadgeNotificationID, notification);
        }
    }
}
