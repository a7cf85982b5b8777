namespace CameraWindow
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Where a detached camera form stood, kept so the form reopens there.
    /// </summary>
    public class DetachCameraFormState : ICloneable
    {
        public Rectangle Bounds { get; set; }

        public FormWindowState WindowState { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
