namespace LogLinks
{
    /// <summary>
    /// <see cref="Storage.DiskCleanupArgs"/> (the drive to clean, e.g. "C:") under the name the
    /// camera monitor and the schedule manager use.
    /// </summary>
    internal sealed class DiskCleanupArgs : Storage.DiskCleanupArgs
    {
        public DiskCleanupArgs(string driveRoot)
            : base(driveRoot)
        {
        }
    }
}
