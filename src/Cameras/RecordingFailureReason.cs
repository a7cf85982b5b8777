/*
 * Reasons carried by RecordingFailedEventArgs; NetworkLocationNotAccessible comes first, so it is
 * the zero value.
 */
namespace Cameras
{
    /// <summary>Why a recording failed.</summary>
    public enum RecordingFailureReason
    {
        NetworkLocationNotAccessible,
        FailedToOpenMediaFile,
        NoFreeDiskSpace,
        NoSpaceOnDevice
    }
}
