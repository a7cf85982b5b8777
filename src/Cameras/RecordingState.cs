/*
 * Recording states: Stopped equals None, the zero value, and every alias of Started shares one
 * value, so a switch can name only one of each.
 */
namespace Cameras
{
    /// <summary>State of a camera's video recording.</summary>
    public enum RecordingState
    {
        None,
        Stopped = None,
        Preparing,
        WaitingToStart,
        Starting,
        Started,
        RecordingStarted = Started,
        Recording = Started,
        RecordingInProgress = Started,
        Running = Started,
        RecordingManually = Started,
        AlertRecordingDuringAlarm = Started
    }
}
