namespace AppNotificationManager
{
    using System;
    using AppEventLog;

    /// <summary>
    /// A message for the user, queued with <see cref="NotificationManager"/>. It is withdrawn once
    /// its resolved condition reports that the cause has gone.
    /// </summary>
    public class Notification
    {
        private readonly Func<Notification, bool> resolvedCondition;

        protected Notification(Func<Notification, bool> resolvedCondition)
        {
            this.resolvedCondition = resolvedCondition;
            DisplayInterval = TimeSpan.FromSeconds(10);
        }

        public NotificationCategory Category { get; set; }

        /// <summary>The text and links shown to the user.</summary>
        public HyperlinkedLogEntry Message { get; set; }

        /// <summary>How long a tray balloon stays up.</summary>
        public TimeSpan DisplayInterval { get; set; }

        /// <summary>True when the condition given at creation says the cause has gone; never without one.</summary>
        public bool IsResolved()
        {
            return resolvedCondition != null && resolvedCondition(this);
        }
    }
}
