/*
 * Checks the process-wide notification queue through its show and hide events. While one
 * notification is shown, others wait, and a duplicate of the shown one is dropped. A queued
 * notification whose check already reports it resolved is never shown. Resolving the shown one
 * raises the hide request and lets the next queued one through, and closing the last leaves
 * nothing to show.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using Xunit;

namespace CameraMonitor.Tests
{
    public sealed class NotificationManagerTests
    {
        [Fact]
        public void ShowsOneAtATimeSkipsDuplicatesAndWithdrawsResolved()
        {
            // The manager is one per process: notifications other tests left are shown and closed first.
            NotificationManager.Enabled = true;
            // A hundred closes drain whatever other tests left in the queue, since each close lets
            // the next waiting notification through.
            for (int i = 0; i < 100; i++)
            {
                NotificationManager.OnNotificationClosed();
            }

            // The events may be raised on another thread, so a blocking collection lets the test
            // wait for each shown notification with a time limit.
            var shown = new BlockingCollection<Notification>();
            var hidden = new ManualResetEventSlim();
            EventHandler<ShowNotificationRequestedEventArgs> onShow = (s, e) => shown.Add(e.Notification);
            EventHandler onHide = (s, e) => hidden.Set();
            NotificationManager.ShowNotificationRequested += onShow;
            NotificationManager.HideCurrentNotificationRequested += onHide;
            try
            {
                // Queuing while disabled puts both notifications in the queue before any is shown.
                NotificationManager.Enabled = false;
                // This check returns true from the start, so the notification is already resolved
                // and must never be shown.
                NotificationManager.QueueNotification(Create(new AudioAlarmStartedNotification(n => true), "already over"));
                bool networkBack = false;
                var first = Create(new NetworkNotAvailableNotification(n => networkBack), "network down");
                NotificationManager.QueueNotification(first);
                NotificationManager.Enabled = true;

                Assert.Same(first, Take(shown));
                // A second network-down notice, while the first is shown, is expected to be
                // dropped rather than queued.
                NotificationManager.QueueNotification(Create(new NetworkNotAvailableNotification(null), "network down"));
                var second = Create(new LowDiskSpaceNotification(null, "/media"), "low disk space");
                NotificationManager.QueueNotification(second);
                // Nothing else appears within 300 ms while the first notification is still up,
                // even with the disk notice waiting.
                Assert.Null(Take(shown, 300));

                // Flipping the captured flag makes the first notification's check report it
                // resolved, so it must be withdrawn and the disk notice shown next.
                networkBack = true;
                Assert.True(hidden.Wait(TimeSpan.FromSeconds(5)));
                Assert.Same(second, Take(shown));

                // Closing the disk notice must show nothing more, which proves the duplicate
                // network notice was never queued.
                NotificationManager.OnNotificationClosed();
                Assert.Null(Take(shown, 300));
            }
            finally
            {
                // Unsubscribing matters because the manager is static; otherwise later tests would
                // keep feeding this collection.
                NotificationManager.ShowNotificationRequested -= onShow;
                NotificationManager.HideCurrentNotificationRequested -= onHide;
            }
        }

        private static Notification Create(Notification notification, string text)
        {
            notification.Message = new HyperlinkedLogEntry { Description = text, EntryType = LogEntryType.Warning };
            return notification;
        }

        private static Notification Take(BlockingCollection<Notification> shown, int milliseconds = 5000)
        {
            Notification notification;
            // Returns null when nothing is shown within the wait, which is how the checks above
            // assert that no notification appeared.
            return shown.TryTake(out notification, milliseconds) ? notification : null;
        }
    }
}
