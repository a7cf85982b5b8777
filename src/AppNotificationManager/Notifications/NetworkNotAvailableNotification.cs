namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that a folder or the network is not reachable.</summary>
    public sealed class NetworkNotAvailableNotification : Notification
    {
        public NetworkNotAvailableNotification(Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
        }
    }
}
