namespace DSUtilities.CustomMessageBox
{
    using System.Drawing;
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>
    /// A message box that asks Yes or No, or shows OK for an error, with
    /// an optional "do not show again" box and an optional heading. Closing it gives Cancel.
    /// </summary>
    internal class ConfirmationMessageBox : PlainDialog
    {
        private readonly CheckBox dontShowAgain = new CheckBox { Text = "Do not show this message again", Dock = DockStyle.Bottom, Height = 24 };

        public ConfirmationMessageBox(string message, string title, MessageBoxIcon icon, bool showDontShowAgain)
            : this(message, title, icon, showDontShowAgain, null)
        {
        }

        public ConfirmationMessageBox(string message, string title, MessageBoxIcon icon, bool showDontShowAgain, string sectionTitle)
            : base(title, 420, 180)
        {
            AddMessage(message, icon);
            if (!string.IsNullOrEmpty(sectionTitle))
            {
                Controls.Add(new Label { Text = sectionTitle, Dock = DockStyle.Top, Height = 24, Font = new Font(Font, FontStyle.Bold), Padding = new Padding(12, 6, 0, 0) });
            }

            dontShowAgain.Visible = showDontShowAgain;
            Controls.Add(dontShowAgain);
            if (icon != MessageBoxIcon.Error)
            {
                AddButton("No", DialogResult.No);
                AcceptButton = AddButton("Yes", DialogResult.Yes);
            }
            else
            {
                AcceptButton = AddButton("OK", DialogResult.OK);
            }
        }

        public bool IsDontShowAgainChecked()
        {
            return dontShowAgain.Checked;
        }
    }
}
