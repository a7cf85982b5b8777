namespace BackgroundServices
{
    using System;

    /// <summary>
    /// Which limits the automatic deletion keeps. MaxFileAge and MinSpaceThreshold are the
    /// media settings' names for CreateTime and DiskUsage; the settings give no limit for folder
    /// size or file count, so those two delete nothing.
    /// </summary>
    [Flags]
    public enum AutoFileDeletionCriteria
    {
        None = 0,
        CreateTime = 1,
        DiskUsage = 2,
        All = CreateTime | DiskUsage,
        MaxFileAge = CreateTime,
        MinSpaceThreshold = DiskUsage,
        MaxFolderSize = 4,
        MaxFilesCount = 8
    }
}
