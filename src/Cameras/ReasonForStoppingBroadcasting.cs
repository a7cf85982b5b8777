/*
 * Reasons given to StopBroadcasting; Default comes first, so it is zero, the value of an unset
 * field of this type.
 */
namespace Cameras
{
    /// <summary>Why broadcasting was stopped.</summary>
    public enum ReasonForStoppingBroadcasting
    {
        Default,
        Manual,
        Command,
        Error,
        CameraSettingsUpdated,
        CaptureSettingsChanged,
        CameraVideoResolutionChanged,
        CaptureDeviceDisconnected,
        ApplicationClosing
    }
}
