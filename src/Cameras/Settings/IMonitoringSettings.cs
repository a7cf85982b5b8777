namespace Cameras.Settings
{
    using System;
    using System.Drawing;

    /// <summary>
    /// How a camera is watched (motion or a regular interval) and what it does on an event.
    /// </summary>
    public interface IMonitoringSettings : ICloneable
    {
        MonitoringType MonitoringType { get; set; }

        /// <summary>Share of changed pixels, in percent, that counts as motion.</summary>
        int MotionTrigger { get; set; }

        /// <summary>Seconds after a motion event during which motion is not reported again.</summary>
        int IntervalToSuppressMotionDetection { get; set; }

        /// <summary>Seconds between the actions of interval monitoring.</summary>
        int Interval { get; set; }

        /// <summary>The interval as shown in messages.</summary>
        string IntervalString { get; }

        bool EnableMotionAreaHighlighting { get; set; }

        bool EnableCameraBorderHighlighting { get; set; }

        HighlightPreviewType HighlightPreviewType { get; set; }

        Color MotionHighlightColor { get; set; }

        bool EnableAudioAlarm { get; set; }

        bool EnableVideoRecording { get; set; }

        bool EnableTakePhoto { get; set; }

        bool EnableEmailNotification { get; set; }

        bool EnableLaunchProgram { get; set; }

        bool EnableUploadMediaFiles { get; set; }

        /// <summary>The enabled actions as a list ending with a full stop.</summary>
        string GetActions();

        /// <summary>False when a change needs monitoring restarted.</summary>
        bool CriticalSettingsEquals(IMonitoringSettings other);
    }
}
