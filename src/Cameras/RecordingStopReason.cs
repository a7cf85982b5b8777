/*
 * Reasons carried by RecordingStoppedEventArgs. Several names are aliases with one value, so
 * comparisons treat, for example, RecordingFolderChanged and MediaFolderLocationChanged as the
 * same reason.
 */
namespace Cameras
{
    /// <summary>Why a recording was stopped.</summary>
    public enum RecordingStopReason
    {
        None,
        MediaFolderLocationChanged,
        RecordingFolderChanged = MediaFolderLocationChanged,
        AudioSettingsChanged,
        AudioCaptureSettingsChanged = AudioSettingsChanged,
        AudioDeviceFailed,
        AudioServicesNotRunning,
        WindowsAudioServicesNotRunning = AudioServicesNotRunning,
        WindowsAudioServiceNotRunning = AudioServicesNotRunning,
        GraphStopped,
        DeviceDisconnected,
        VideoResolutionChanged,
        ResolutionChanged = VideoResolutionChanged,
        RecordingDurationLimitReached,
        /// <summary>
        /// MaximumRecordingReached is the same value as RecordingDurationLimitReached.
        /// </summary>
        MaximumRecordingReached = RecordingDurationLimitReached,
        CaptureSettingsChanged,
        VideoCaptureSettingsChanged,
        /// <summary>
        /// This aliases VideoCaptureSettingsChanged, which has a different value from
        /// CaptureSettingsChanged.
        /// </summary>
        RecordingSettingsChanged = VideoCaptureSettingsChanged,
        ScheduledActionEnded
    }
}
