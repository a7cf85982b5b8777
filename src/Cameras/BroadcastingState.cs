/*
 * Broadcasting states. Pending, Broadcasting and StoppedDueToError are aliases that share their
 * values with WaitingToStart, Started and Failed.
 */
namespace Cameras
{
    /// <summary>State of a camera's video broadcasting.</summary>
    public enum BroadcastingState
    {
        Stopped,
        Starting,
        WaitingToStart,
        Pending = WaitingToStart,
        Started,
        Broadcasting = Started,
        Restarting,
        Failed,
        StoppedDueToError = Failed
    }
}
