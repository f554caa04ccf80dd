/*
 * Posts local notifications through Android's notification service, either at once or later. For a
 * delay it sets an alarm, and the alarm's broadcast reaches NotificationAlarmReceiver, which posts
 * the notification. The type string is the tag and the ID is fixed, so a newer notification of the
 * same type replaces the older one, and cancelling by type removes the one shown. Every delayed
 * notification uses one request code, so only one alarm waits at a time.
 */
using Android.App;
using BelsaFen.Droid;
using Java.Net;
using Xamarin.Forms;

[assembly: Dependency(typeof(NotificationManager_Android))]

namespace BelsaFen.Droid
{
    public class NotificationManager_Android : INotificationManager
    {
        /// <summary>
        /// Shared by every notification; only the type tag tells them apart.
        /// </summary>
        private const int kNotificationID = 0;
        /// <summary>
        /// ScheduleLocalNotification platform specific send local notification
        /// </summary>
        /// <param name="title">Title of local notification</param>
        /// <param name="body">Body of local notification</param>
        public void ScheduleLocalNotification(string title, string body, string type)
        {
            var context = Android.App.Application.Context;

            // SetDefaults asks for the device's default vibration and sound.
            var notificationBuilder = new Notification.Builder(context)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetSmallIcon(Resource.Drawable.logo_image)
                .SetDefaults(NotificationDefaults.Vibrate | NotificationDefaults.Sound);

            var notification = notificationBuilder.Build();

            var notificationManager = context.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

            // Tag and ID together identify the notification, and CancelLocalNotification removes
            // it by that same pair.
            notificationManager.Notify(type, kNotificationID, notification);
        }

        /// <summary>
        /// ScheduleLocalNotification platform specific send local notification after specified time
        /// </summary>
        /// <param name="title">Title of local notification</param>
        /// <param name="body">Body of local notification</param>
        /// <param name="afterSeconds">Seconds after notification is scheduled to send</param>
        /// <param name="type">Notification type</param>

        public void ScheduleLocalNotification(string title, string body, double afterSeconds, string type)
        {
            //Check If after seconds is 0 or not
            if (afterSeconds <= 0)
            {
                // A zero or negative delay posts the notification at once instead of setting an
                // alarm.
                ScheduleLocalNotification(title, body, type);
                return;
            }

            var context = Android.App.Application.Context;

            // Wall-clock milliseconds. The cast truncates before multiplying, so 2.7 seconds gives
            // now plus 2000 ms.
            var triggerTime = Java.Lang.JavaSystem.CurrentTimeMillis() + (long)afterSeconds * 1000;

            // The extras carry the content so the receiver can rebuild the notification when the
            // alarm fires.
            var notificationIntent = new Android.Content.Intent(context, typeof(NotificationAlarmReceiver));
            notificationIntent.PutExtra(Constants_Android.Intent.IntentExtraNameNotificationTitle, title);
            notificationIntent.PutExtra(Constants_Android.Intent.IntentExtraNameNotificationBody, body);
            notificationIntent.PutExtra(Constants_Android.Intent.IntentExtraNameNotificationType, type);


            var alarmManager = (AlarmManager)context.GetSystemService(Android.Content.Context.AlarmService);
            // RtcWakeup wakes the device at that wall-clock time. Because the request code is
            // shared, UpdateCurrent refreshes the extras of any waiting alarm, so a new delayed
            // notification replaces one still pending, whatever its type.
            alarmManager.Set(AlarmType.RtcWakeup, triggerTime, PendingIntent.GetBroadcast(context, Constants_Android.Intent.ScheduleNotificationRequestCode, notificationIntent, PendingIntentFlags.UpdateCurrent));

        }

        /// <summary>
        /// CancelLocalNotification platform specific cancel local notification
        /// </summary>
        /// <param name="type">Notification type</param>
        public void CancelLocalNotification(string type)
        {
            var context = Android.App.Application.Context;

            var notificationManager = context.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

            // Removes a shown notification of this type.
            notificationManager.Cancel(type, kNotificationID);

            var intent = new Android.Content.Intent(context, typeof(NotificationAlarmReceiver));
            // Extras don't count when matching intents, so an intent for the same receiver and
            // request code finds the scheduled PendingIntent. This cancels the pending alarm
            // whatever its type.
            var pendingIntent = PendingIntent.GetBroadcast(context, Constants_Android.Intent.ScheduleNotificationRequestCode, intent, 0);

            var alarmManager = (Android.App.AlarmManager)context.GetSystemService(Android.Content.Context.AlarmService);
            alarmManager.Cancel(pendingIntent);

        }
    }
}
