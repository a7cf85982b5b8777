namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that the Windows Audio service is not running.</summary>
    public sealed class AudioServiceStoppedNotification : Notification
    {
        public AudioServiceStoppedNotification(Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
        }
    }
}
