namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that broadcasting moved to another port.</summary>
    public sealed class BroadcastingPortChangedNotification : Notification
    {
        public BroadcastingPortChangedNotification(Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
        }
    }
}
