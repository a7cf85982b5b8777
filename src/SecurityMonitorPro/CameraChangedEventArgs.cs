namespace SecurityMonitorPro
{
    using CameraEvents;

    /// <summary>
    /// Raised when the camera in the settings windows changes. It is a
    /// <see cref="CameraSelectedEventArgs"/>, so selection handlers can listen to it.
    /// </summary>
    public class CameraChangedEventArgs : CameraSelectedEventArgs
    {
        public CameraChangedEventArgs(int cameraId)
            : base(cameraId)
        {
        }
    }
}
