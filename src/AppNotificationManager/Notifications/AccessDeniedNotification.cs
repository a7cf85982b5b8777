namespace AppNotificationManager.Notifications
{
    using System;

    /// <summary>Tells the user that a folder the program writes to denies access.</summary>
    public sealed class AccessDeniedNotification : Notification
    {
        public AccessDeniedNotification(string folderPath, Func<Notification, bool> resolvedCondition)
            : base(resolvedCondition)
        {
            FolderPath = folderPath;
        }

        public string FolderPath { get; }
    }
}
