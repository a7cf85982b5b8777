namespace CameraActionDialogs
{
    /// <summary>
    /// A camera paired with its item in the camera list.
    /// </summary>
    internal sealed class CameraListPair<TCamera, TItem>
    {
        public readonly TCamera camera;

        public readonly TItem cameraList;

        public CameraListPair(TCamera camera, TItem cameraList)
        {
            this.camera = camera;
            this.cameraList = cameraList;
        }
    }
}
