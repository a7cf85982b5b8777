namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Everything stored for one camera. Clone gives a deep copy; Equals compares values.
    /// </summary>
    public interface ICameraSettings : ICloneable
    {
        /// <summary>Database id; 0 until the camera is stored.</summary>
        int Id { get; }

        string DisplayName { get; set; }

        /// <summary>Position of the camera in the camera list.</summary>
        int Index { get; }

        /// <summary>True when the camera is over the licence's camera limit.</summary>
        bool Disabled { get; }

        /// <summary>The camera's own media folder (the media folder plus the camera name).</summary>
        string RecordingFolder { get; set; }

        string TemporaryWorkingFolder { get; set; }

        ICameraCaptureSettings CaptureSettings { get; set; }

        ICameraPreviewSettings PreviewSettings { get; set; }

        IMonitoringSettings MonitoringSettings { get; set; }

        IRecordingSettings RecordingSettings { get; set; }

        IPhotoSettings PhotoSettings { get; set; }

        IEmailSettings EmailSettings { get; set; }

        IAudioAlarmSettings AudioAlarmSettings { get; set; }

        ILaunchProgramSettings LaunchProgramSettings { get; set; }

        IFtpUploadSettings FtpUploadSettings { get; set; }

        IBroadcastingSettings BroadcastingSettings { get; set; }

        IRotationSettings RotationSettings { get; set; }
    }
}
