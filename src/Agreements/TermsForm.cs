namespace Agreements
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the licence terms of the program.
    /// </summary>
    public class TermsForm : Form
    {
        private const string Terms =
            "Licence terms\r\n\r\n" +
            "The unregistered version may be used for evaluation during the trial period. It limits the number of cameras, " +
            "stops monitoring, recording and broadcasting after two hours and marks each camera's picture as a trial.\r\n\r\n" +
            "A registered licence lets the number of cameras it was bought for be used without these limits on one computer.\r\n\r\n" +
            "The program is provided as is, without warranty of any kind. The user is responsible for using it in line with the " +
            "laws on video surveillance and privacy that apply where the cameras are installed.";

        public TermsForm()
        {
            Text = "Terms";
            ClientSize = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            var close = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = Terms });
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}
