/*
 * Reasons audio playback failed: a missing device, too much latency, or too many glitches.
 */
namespace Cameras.AudioGrabber
{
    /// <summary>Why audio playback failed.</summary>
    public enum PlaybackFailureReason
    {
        DeviceIsDisabledOrUnplugged,
        LatencyIsTooHigh,
        GlitchesCountIsTooHigh
    }
}
