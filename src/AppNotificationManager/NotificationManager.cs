namespace AppNotificationManager
{
    using System;
    using System.Threading;

    /// <summary>
    /// Queues notifications and hands them to the main window one at a time. The shown one stays
    /// until the user closes it (<see cref="OnNotificationClosed"/>) or its cause goes away, which
    /// is polled every second and ends in <see cref="HideCurrentNotificationRequested"/>.
    /// </summary>
    public static class NotificationManager
    {
        private static readonly object syncLock = new object();
        private static readonly NotificationQueue queue = new NotificationQueue();
        private static readonly Timer resolvedCheckTimer = new Timer(CheckCurrentResolved, null, 1000, 1000);
        private static Notification current;
        private static bool enabled;

        public static event EventHandler<ShowNotificationRequestedEventArgs> ShowNotificationRequested;

        public static event EventHandler HideCurrentNotificationRequested;

        /// <summary>While false, notifications are kept in the queue and none is shown.</summary>
        public static bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                ShowNext();
            }
        }

        /// <summary>
        /// Adds a notification unless one of the same kind with the same text is already shown or
        /// waiting.
        /// </summary>
        public static void QueueNotification(Notification notification)
        {
            lock (syncLock)
                queue.Add(notification, current);
            ShowNext();
        }

        /// <summary>The user closed the shown notification: the next one follows.</summary>
        public static void OnNotificationClosed()
        {
            lock (syncLock)
                current = null;
            ShowNext();
        }

        private static void ShowNext()
        {
            Notification next;
            lock (syncLock)
            {
                if (!enabled || current != null)
                    return;
                next = current = queue.TakeNext();
                if (next == null)
                    return;
            }
            ShowNotificationRequested?.Invoke(null, new ShowNotificationRequestedEventArgs(next));
        }

        private static void CheckCurrentResolved(object state)
        {
            Notification shown;
            lock (syncLock)
                shown = current;
            if (shown == null || !shown.IsResolved())
                return;
            lock (syncLock)
            {
                if (current != shown)
                    return;
                current = null;
            }
            HideCurrentNotificationRequested?.Invoke(null, EventArgs.Empty);
            ShowNext();
        }
    }
}
