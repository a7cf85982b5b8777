namespace Storage
{
    using AppEventLog;

    /// <summary>
    /// The drive a DiskCleanupCommand cleans ("C:" or "C:\").
    /// </summary>
    public class DiskCleanupArgs : CommandArgs
    {
        public DiskCleanupArgs(string driveRoot)
        {
            DriveRoot = driveRoot;
        }

        public string DriveRoot { get; }
    }
}
