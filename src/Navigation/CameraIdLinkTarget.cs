namespace Navigation
{
    using AppEventLog;

    /// <summary>
    /// Arguments of a link that acts on one camera.
    /// </summary>
    internal sealed class CameraIdLinkTarget : CommandArgs
    {
        public CameraIdLinkTarget(int cameraId)
        {
            CameraId = cameraId;
        }

        public int CameraId { get; }
    }
}
