namespace AppNotificationManager
{
    /// <summary>
    /// How a notification reaches the user. The main window shows <see cref="Alert"/> as the alarm
    /// window and <see cref="Notification"/> as a tray balloon; the other names are the ones the
    /// producers set and stand for one of those two.
    /// </summary>
    public enum NotificationCategory
    {
        Alert,
        Notification,
        Event = Alert,
        Error = Alert,
        Warning = Alert,
        MISC = Notification
    }
}
