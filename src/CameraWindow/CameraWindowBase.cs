namespace CameraWindow
{
    using System.Windows.Forms;

    /// <summary>
    /// Base of the camera windows: knows how many camera slots the licence allows.
    /// </summary>
    public class CameraWindowBase : UserControl
    {
        /// <summary>Once registered, slots at or past this count offer a licence purchase instead of adding a camera.</summary>
        public static int LicensedCameraCount { get; set; } = 1;
    }
}
