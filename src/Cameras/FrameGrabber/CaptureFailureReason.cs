/*
 * Reasons capture failed, covering network, USB, camera sharing and wrong-credential problems.
 */
namespace Cameras.FrameGrabber
{
    /// <summary>Why capture failed.</summary>
    public enum CaptureFailureReason
    {
        ConnectionFailed,
        NetworkUnavailable,
        NetworkConnectionDisabled,
        UsbCameraHasBeenUnplugged,
        CameraIsUsedByAnotherApplication,
        UsbCameraConnectionFailed,
        UsernamePasswordWrong
    }
}
