namespace BackgroundServices
{
    /// <summary>
    /// The settings of the automatic deletion.
    /// </summary>
    public class AutoFileDeletionSettings : IAutoFileDeletionSettings
    {
        public string TargetFolderPath { get; set; }

        public int MaxFileAgeInDays { get; set; }

        public long MinFreeDiskSpace { get; set; }

        public AutoFileDeletionCriteria DeletionCriteria { get; set; }
    }
}
