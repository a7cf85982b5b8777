namespace CameraWindow
{
    using System.Windows.Forms;
    using Cameras;

    /// <summary>
    /// A form showing one camera outside the main window.
    /// </summary>
    public abstract class DetachedCameraWindow : Form
    {
        public abstract ICamera Camera { get; }
    }
}
