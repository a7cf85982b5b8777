namespace Navigation
{
    using AppEventLog;

    /// <summary>
    /// Arguments of a link to a camera's settings: the camera and the page to open.
    /// </summary>
    internal sealed class CameraLinkTarget : CommandArgs
    {
        public CameraLinkTarget(int cameraId, ActivationMode mode)
        {
            CameraId = cameraId;
            Mode = mode;
        }

        public int CameraId { get; }

        public ActivationMode Mode { get; }
    }
}
