namespace PreviewLayoutManager
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A borderless black form that covers one whole screen.
    /// </summary>
    public class FullScreenForm : Form
    {
        public FullScreenForm(Screen screen)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.Black;
            Bounds = screen.Bounds;
        }
    }
}
