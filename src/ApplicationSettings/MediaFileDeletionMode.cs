namespace ApplicationSettings
{
    using System.ComponentModel;

    /// <summary>
    /// Rule by which old media files are deleted automatically. The settings lists offer each
    /// value that the main window's deletion settings handle once: aliases and the rest are hidden.
    /// </summary>
    public enum MediaFileDeletionMode
    {
        None,
        CreateTime,
        [Browsable(false)]
        FileAge = CreateTime,
        DiskUsage,
        [Browsable(false)]
        DiskSpaceThreshold = DiskUsage,
        All,
        [Browsable(false)]
        FolderSize,
        [Browsable(false)]
        FilesCount
    }
}
