namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that the drive of a folder the program writes to is running out of space.</summary>
    public sealed class LowDiskSpaceNotification : Notification
    {
        public LowDiskSpaceNotification(Func<Notification, bool> resolvedCondition, string folderPath)
            : base(resolvedCondition)
        {
            FolderPath = folderPath;
        }

        public string FolderPath { get; }
    }
}
