namespace tny1sTefvqtHSJggya0
{
    using AppEventLog;

    /// <summary>
    /// Arguments of a Disk Cleanup link: the drive to clean, e.g. "C:".
    /// </summary>
    internal sealed class DiskCleanupArgs : CommandArgs
    {
        public DiskCleanupArgs(string driveRoot)
        {
            DriveRoot = driveRoot;
        }

        public string DriveRoot { get; }
    }
}
