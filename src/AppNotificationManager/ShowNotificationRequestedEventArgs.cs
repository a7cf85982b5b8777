namespace AppNotificationManager
{
    using System;

    /// <summary>Carries the notification the main window is asked to show.</summary>
    public sealed class ShowNotificationRequestedEventArgs : EventArgs
    {
        public ShowNotificationRequestedEventArgs(Notification notification)
        {
            Notification = notification;
        }

        public Notification Notification { get; }
    }
}
