namespace Navigation
{
    using System.Linq;
    using AppEventLog;
    using Application;
    using Cameras;

    /// <summary>
    /// Starts the preview of the camera a <see cref="CameraIdLinkTarget"/> names, unless the
    /// camera is gone or already previewing.
    /// </summary>
    internal sealed class PreviewLinkTarget : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is CameraIdLinkTarget;

        public void Execute(CommandArgs e)
        {
            int cameraId = ((CameraIdLinkTarget)e).CameraId;
            ICamera camera = CameraManager.Cameras.FirstOrDefault(c => c.Settings.Id == cameraId);
            if (camera != null && camera.CaptureStatus != CaptureState.Started)
                camera.StartCapture();
        }
    }
}
