namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that the alarm sounding while the network is down.</summary>
    public sealed class NetworkFailureAudioAlarmNotification : Notification
    {
        public NetworkFailureAudioAlarmNotification(Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
        }
    }
}
