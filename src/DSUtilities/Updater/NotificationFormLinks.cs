namespace DSUtilities.Updater
{
    /// <summary>
    /// The links the update notification offers.
    /// </summary>
    public class NotificationFormLinks
    {
        public string DownloadUrl { get; set; }
    }
}
