namespace DSUtilities.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The strip of command buttons at the bottom of a dialog, set off by a line along its top.
    /// </summary>
    public class CommandPanel : Panel
    {
        public CommandPanel()
        {
            ResizeRedraw = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
        }
    }
}
