namespace ApplicationSettings
{
    /// <summary>
    /// Rule by which old media files are deleted automatically.
    /// </summary>
    public enum MediaFileDeletionMode
    {
        None,
        CreateTime,
        FileAge = CreateTime,
        DiskUsage,
        DiskSpaceThreshold = DiskUsage,
        All,
        FolderSize,
        FilesCount
    }
}
