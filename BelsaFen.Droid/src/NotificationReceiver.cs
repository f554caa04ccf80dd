/*
 * Receives the alarm broadcast set by NotificationManager_Android and posts the notification at
 * once from the title, body and type carried in the intent extras. Constants_Android holds the
 * extra keys and request code that both sides must share.
 */
using Android.Content;
using Xamarin.Forms;

namespace BelsaFen.Droid
{
    [BroadcastReceiver]
    public class NotificationAlarmReceiver: BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var notificationTitle = intent.GetStringExtra(Constants_Android.Intent.IntentExtraNameNotificationTitle);
            var notificationBody = intent.GetStringExtra(Constants_Android.Intent.IntentExtraNameNotificationBody);
            var notificationType = intent.GetStringExtra(Constants_Android.Intent.IntentExtraNameNotificationType);

            var notificationManager = new NotificationManager_Android();

            notificationManager.ScheduleLocalNotification(notificationTitle, notificationBody, notificationType);
        }
    }

    public class Constants_Android
    {
        public class Intent
        {
            public const string IntentExtraNameNotificationTitle = "IntentExtraNameNotificationTitle";
            public const string IntentExtraNameNotificationBody = "IntentExtraNameNotificationBody";
            public const string IntentExtraNameNotificationType = "IntentExtraNameNotificationType";

            /// <summary>
            /// Used for both scheduling and cancelling, so both address the same PendingIntent.
            /// </summary>
            public const int ScheduleNotificationRequestCode = 1;
        }
    }
}
