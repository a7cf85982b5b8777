namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that the audio alarm of a camera has started.</summary>
    public sealed class AudioAlarmStartedNotification : Notification
    {
        public AudioAlarmStartedNotification(Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
        }
    }
}
