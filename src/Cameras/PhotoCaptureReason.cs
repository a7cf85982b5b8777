namespace Cameras
{
    /// <summary>Why a photo was taken.</summary>
    public enum PhotoCaptureReason
    {
        Manual,
        MotionTriggered,
        Interval,
        TakenToDetermineMonitorCapability
    }
}
