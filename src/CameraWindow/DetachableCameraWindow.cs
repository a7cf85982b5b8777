namespace CameraWindow
{
    /// <summary>
    /// A detached camera form that can be attached back to its camera window.
    /// </summary>
    public abstract class DetachableCameraWindow : DetachedCameraWindow
    {
    }
}
