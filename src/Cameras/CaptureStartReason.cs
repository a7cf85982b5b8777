/*
 * Reasons capture started, from a user action to restarting after a shutdown.
 */
namespace Cameras
{
    /// <summary>Why capture was started.</summary>
    public enum CaptureStartReason
    {
        None,
        User,
        SettingsChanged,
        RestoringAfterDisabled,
        ApplicationStart,
        AfterShutdown
    }
}
