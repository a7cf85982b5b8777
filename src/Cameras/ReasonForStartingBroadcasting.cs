/*
 * Reasons given when broadcasting starts; Default equals None, so the two cannot be told apart
 * once passed.
 */
namespace Cameras
{
    /// <summary>Why broadcasting was started.</summary>
    public enum ReasonForStartingBroadcasting
    {
        None,
        Default = None,
        Manual,
        Command,
        ApplyCameraSettings,
        CaptureStarted,
        CameraSettingsUpdatedAndCaptureStarted,
        NetworkRestored,
        ApplicationOpening
    }
}
