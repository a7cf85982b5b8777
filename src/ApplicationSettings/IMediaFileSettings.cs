namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// Where recordings and photos go and when old ones are deleted. Equals compares values.
    /// </summary>
    public interface IMediaFileSettings : ICloneable
    {
        string RecordingFolderPath { get; set; }

        int MaxFileAgeInDaysThreshold { get; set; }

        /// <summary>Free disk space, in bytes, below which old files are deleted.</summary>
        long MinFreeDiskSpaceThreshold { get; set; }

        MediaFileDeletionMode DeletionMode { get; set; }

        /// <summary>Restores the values of a new install.</summary>
        void SetDefaults();
    }
}
