/*
 * Declares scheduling local notifications, either with no delay or after a delay in seconds, and
 * cancelling them by type string.
 */
namespace BelsaFen
{
    public interface INotificationManager
    {
        void ScheduleLocalNotification(string title, string body, string type);
        void ScheduleLocalNotification(string title, string body, double afterSeconds, string type);
        void CancelLocalNotification(string type);

    }
}
