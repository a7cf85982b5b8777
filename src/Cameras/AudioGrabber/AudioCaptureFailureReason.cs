namespace Cameras.AudioGrabber
{
    /// <summary>Why audio capture failed.</summary>
    public enum AudioCaptureFailureReason
    {
        DeviceFailed,
        WindowsAudioServicesAreNotRunning
    }
}
