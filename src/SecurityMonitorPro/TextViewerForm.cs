/*
 * Shows a text in a read-only, monospaced box with scroll bars, in a dialog that can be maximized.
 * Close answers both Enter and Escape.
 */
namespace SecurityMonitorPro
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>Shows a text read-only, for reading and copying.</summary>
    public class TextViewerForm : PlainDialog
    {
        public TextViewerForm(string text)
            : base("Text", 560, 400)
        {
            MaximizeBox = true;
            // With WordWrap off, long lines stay whole and the horizontal scroll bar reaches them.
            var box = AddBody(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) });
            box.Text = text;
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
        }
    }
}
