namespace Cameras.Settings.Ex
{
    using System;
    using SettingsContract;

    /// <summary>
    /// The stored form of a camera's settings: the settings plus what the program keeps about the
    /// camera (id, list position, licence state, actions to restart, when it was added).
    /// </summary>
    public class CameraSettingsDecor : SettingsBase, ICameraSettings
    {
        public int Id { get; set; }

        public string DisplayName { get; set; } = string.Empty;

        public int Index { get; set; }

        public bool Disabled { get; set; }

        /// <summary>Actions running when the program closed, restarted at the next launch.</summary>
        public CameraAction ActionToStartNextTime { get; set; }

        /// <summary>True once a media file of this camera is in the media store.</summary>
        public bool ShowInMediaAnalyzer { get; set; }

        public DateTime DateTimeAdded { get; set; }

        public string RecordingFolder { get; set; } = string.Empty;

        public string TemporaryWorkingFolder { get; set; } = string.Empty;

        public ICameraCaptureSettings CaptureSettings { get; set; } = new UsbCameraCaptureSettings();

        public ICameraPreviewSettings PreviewSettings { get; set; } = new CameraPreviewSettings();

        public IMonitoringSettings MonitoringSettings { get; set; } = new MonitoringSettings();

        public IRecordingSettings RecordingSettings { get; set; } = new RecordingSettings();

        public IPhotoSettings PhotoSettings { get; set; } = new PhotoSettings();

        public IEmailSettings EmailSettings { get; set; } = new EmailSettings();

        public IAudioAlarmSettings AudioAlarmSettings { get; set; } = new AudioAlarmSettings();

        public ILaunchProgramSettings LaunchProgramSettings { get; set; } = new LaunchProgramSettings();

        public IFtpUploadSettings FtpUploadSettings { get; set; } = new FtpUploadSettings();

        public IBroadcastingSettings BroadcastingSettings { get; set; } = new BroadcastingSettings();

        public IRotationSettings RotationSettings { get; set; } = new RotationSettings();
    }
}
