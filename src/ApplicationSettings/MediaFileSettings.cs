/*
 * Keeps the recording folder and the automatic deletion rule, and runs SetDefaults from the
 * constructor so every new instance starts with a Recordings folder under My Documents and set
 * thresholds.
 */
namespace ApplicationSettings
{
    using System;
    using System.IO;
    using SettingsContract;

    /// <summary>
    /// Media folder and automatic deletion rule.
    /// </summary>
    public class MediaFileSettings : SettingsBase, IMediaFileSettings
    {
        public MediaFileSettings()
        {
            SetDefaults();
        }

        public string RecordingFolderPath { get; set; }

        public int MaxFileAgeInDaysThreshold { get; set; }

        public long MinFreeDiskSpaceThreshold { get; set; }

        public MediaFileDeletionMode DeletionMode { get; set; }

        public void SetDefaults()
        {
            RecordingFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CameraMonitor", "Recordings");
            MaxFileAgeInDaysThreshold = 30;
            MinFreeDiskSpaceThreshold = SecurityMonitorPro.Constants.OneGb;
            // Deletion starts off, so the 30-day and free-space limits act only after a mode is
            // chosen.
            DeletionMode = MediaFileDeletionMode.None;
        }
    }
}
