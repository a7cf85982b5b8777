namespace Cameras
{
    /// <summary>Why a take-photo action was started.</summary>
    public enum ReasonOfStartingTakePhotoAction
    {
        MotionDetected,
        TakingPhotoAndRecordingInterval
    }
}
