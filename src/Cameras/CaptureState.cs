/*
 * Capture states of a camera. Capturing is an alias with the same value as Started, so the two
 * compare equal.
 */
namespace Cameras
{
    /// <summary>State of a camera's capture (preview).</summary>
    public enum CaptureState
    {
        None,
        Starting,
        Started,
        Capturing = Started,
        Paused,
        RecordingComplete,
        StartStop,
        Stopped,
        Failed,
        Disconnecting,
        Disconnected
    }
}
