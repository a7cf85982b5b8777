namespace BackgroundServices
{
    /// <summary>
    /// The folder whose files are deleted automatically, and the limits kept.
    /// </summary>
    public interface IAutoFileDeletionSettings
    {
        string TargetFolderPath { get; set; }

        /// <summary>Files last written longer ago than this are deleted.</summary>
        int MaxFileAgeInDays { get; set; }

        /// <summary>The oldest files are deleted until the drive has this many bytes free.</summary>
        long MinFreeDiskSpace { get; set; }

        AutoFileDeletionCriteria DeletionCriteria { get; set; }
    }
}
