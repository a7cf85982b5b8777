namespace SMPCustomControls
{
    using System.Windows.Forms;

    /// <summary>
    /// A menu item of the main window's menus, drawn by the window's theme renderer.
    /// </summary>
    public class DSToolStripMenuItem : ToolStripMenuItem
    {
    }
}
