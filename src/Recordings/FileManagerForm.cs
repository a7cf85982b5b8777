namespace Recordings
{
    using System.Windows.Forms;

    /// <summary>The window listing a camera's recorded files; while it is open, file links stay usable.</summary>
    public class FileManagerForm : Form
    {
    }
}
