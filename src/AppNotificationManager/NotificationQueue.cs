namespace AppNotificationManager
{
    using System.Collections.Generic;

    /// <summary>The notifications waiting to be shown, in order, without two of the same kind and text.</summary>
    internal sealed class NotificationQueue
    {
        private readonly List<Notification> waiting = new List<Notification>();

        /// <summary>Adds the notification unless it is the same as the shown one or a waiting one.</summary>
        public void Add(Notification notification, Notification shown)
        {
            if (!IsSame(shown, notification) && !waiting.Exists(n => IsSame(n, notification)))
                waiting.Add(notification);
        }

        /// <summary>The first waiting notification whose cause has not gone, or null; those resolved are dropped.</summary>
        public Notification TakeNext()
        {
            waiting.RemoveAll(n => n.IsResolved());
            if (waiting.Count == 0)
                return null;
            Notification next = waiting[0];
            waiting.RemoveAt(0);
            return next;
        }

        private static bool IsSame(Notification first, Notification second)
        {
            return first != null && first.GetType() == second.GetType()
                && first.Message?.Description == second.Message?.Description;
        }
    }
}
