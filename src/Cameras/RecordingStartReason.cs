/*
 * Reasons carried by RecordingStartedEventArgs. Manual is the zero value, and every other name has
 * its own value, so a handler can tell which change started the recording.
 */
namespace Cameras
{
    /// <summary>Why a recording was started.</summary>
    public enum RecordingStartReason
    {
        Manual,
        RecordModeChanged,
        VideoParametersChanged,
        MotionDetectionSettintChanged,
        MediaFolderSettingsChanged,
        VideoSettingsChangedAtRuntime,
        CameraReconnected,
        ResolutionChanged,
        AudioSettingsChanged,
        VideoFileSaveTimeInMinutesChanged
    }
}
