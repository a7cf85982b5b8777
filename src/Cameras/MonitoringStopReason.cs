/*
 * Reasons passed with a monitoring stop; CaptureSettingsChanged is another name for
 * SettingsChanged.
 */
namespace Cameras
{
    /// <summary>Why monitoring was stopped.</summary>
    public enum MonitoringStopReason
    {
        None,
        SettingsChanged,
        CaptureSettingsChanged = SettingsChanged,
        CameraResolutionChanged
    }
}
