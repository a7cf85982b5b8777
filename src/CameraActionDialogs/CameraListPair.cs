namespace CameraActionDialogs
{
    /// <summary>
    /// A camera paired with its item in the camera list.
    /// </summary>
    internal sealed class CameraListPair<TCamera, TItem>
    {
        public readonly TCamera camera;

        public readonly TItem cameraItem;

        public CameraListPair(TCamera camera, TItem cameraItem)
        {
            this.camera = camera;
            this.cameraItem = cameraItem;
        }
    }
}
