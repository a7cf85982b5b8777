/*
 * Draws the system information icon inside its client area and keeps one ToolTip showing its
 * current Text, disposing that tool tip along with the control.
 */
namespace DSUtilities.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A small information sign that shows its text as a tool tip under the mouse.
    /// </summary>
    public class InfoTip : Control, ISupportInitialize
    {
        private readonly ToolTip toolTip = new ToolTip();

        public InfoTip()
        {
            // The icon is drawn scaled to the client rectangle, so this default sets its drawn
            // size.
            Size = new Size(16, 16);
        }

        /// <summary>
        /// Empty because the control has nothing to defer, but designer code can still call these.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            // Setting the tip again on every Text change keeps it current; without this it would
            // keep showing the old text.
            toolTip.SetToolTip(this, Text);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawIcon(SystemIcons.Information, ClientRectangle);
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
