/*
 * Stores one camera's monitoring mode, motion thresholds and action switches with their defaults.
 * It builds a readable list of the enabled actions from string resources, and tells whether other
 * settings differ in a way that needs monitoring restarted.
 */
namespace Cameras.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using SecurityMonitorPro.StringResource;
    using SettingsContract;

    /// <summary>
    /// How a camera is watched and which actions run on an event.
    /// </summary>
    public class MonitoringSettings : SettingsBase, IMonitoringSettings
    {
        public MonitoringType MonitoringType { get; set; }

        public int MotionTrigger { get; set; } = 5;

        public int IntervalToSuppressMotionDetection { get; set; } = 10;

        public int Interval { get; set; } = 60;

        /// <summary>
        /// Formats the seconds as a time span: 60 gives "00:01:00" and 3600 gives "01:00:00".
        /// </summary>
        public string IntervalString => TimeSpan.FromSeconds(Interval).ToString();

        public bool EnableMotionAreaHighlighting { get; set; } = true;

        public bool EnableCameraBorderHighlighting { get; set; } = true;

        public HighlightPreviewType HighlightPreviewType { get; set; } = HighlightPreviewType.Rectangle;

        public Color MotionHighlightColor { get; set; } = Color.Red;

        public bool EnableAudioAlarm { get; set; }

        public bool EnableVideoRecording { get; set; } = true;

        public bool EnableTakePhoto { get; set; }

        public bool EnableEmailNotification { get; set; }

        public bool EnableLaunchProgram { get; set; }

        public bool EnableUploadMediaFiles { get; set; }

        /// <summary>
        /// Collects the enabled actions in a fixed order, video first, and joins them with a comma
        /// and a space. With two actions enabled the result is "A, B.", and with none it is only
        /// ".".
        /// </summary>
        public string GetActions()
        {
            var actions = new List<string>();
            if (EnableVideoRecording) actions.Add(Strings.CameraActionVideoRecordings);
            if (EnableTakePhoto) actions.Add(Strings.CameraActionTakePhotos);
            if (EnableAudioAlarm) actions.Add(Strings.CameraActionAudioAlarm);
            if (EnableEmailNotification) actions.Add(Strings.CameraActionEmailSettings);
            if (EnableLaunchProgram) actions.Add(Strings.CameraActionLaunchProgram);
            return string.Join(", ", actions) + ".";
        }

        /// <summary>
        /// Null counts as different. Only the mode, the motion trigger, the interval and six action
        /// switches are compared, so a change to the suppression interval or to highlighting alone
        /// leaves this true.
        /// </summary>
        public bool CriticalSettingsEquals(IMonitoringSettings other) =>
            other != null && other.MonitoringType == MonitoringType && other.MotionTrigger == MotionTrigger
            && other.Interval == Interval && other.EnableVideoRecording == EnableVideoRecording
            && other.EnableTakePhoto == EnableTakePhoto && other.EnableAudioAlarm == EnableAudioAlarm
            && other.EnableEmailNotification == EnableEmailNotification && other.EnableLaunchProgram == EnableLaunchProgram
            && other.EnableUploadMediaFiles == EnableUploadMediaFiles;
    }
}
