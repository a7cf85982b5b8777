namespace Alarms
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using AppEventLog;
    using Themes;

    /// <summary>
    /// Non-modal window that shows an alert notification: its text with each link live; a click
    /// runs the link's command.
    /// </summary>
    public sealed class AlarmForm : Form
    {
        private readonly LinkLabel messageLabel;

        public AlarmForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = true;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(16);
            messageLabel = new LinkLabel { AutoSize = true, MaximumSize = new Size(480, 0), Location = new Point(16, 16) };
            messageLabel.LinkClicked += OnLinkClicked;
            Controls.Add(messageLabel);
        }

        /// <summary>Closes the window on a hide request, from any thread, without the user's acknowledgement.</summary>
        public void CloseNotification()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Close));
            else
                Close();
        }

        /// <summary>Fills the window with the message and its links and shows it. The window keeps system colours in every theme.</summary>
        public void ShowNotification(HyperlinkedLogEntry message, ControlsTheme theme)
        {
            Text = System.Windows.Forms.Application.ProductName;
            messageLabel.Text = message.Description;
            messageLabel.Links.Clear();
            foreach (LinkInfo link in (message.Links ?? Enumerable.Empty<LinkInfo>()).Where(l => l.Start >= 0 && l.Start + l.Length <= message.Description.Length))
                messageLabel.Links.Add(link.Start, link.Length, link);
            Show();
        }

        private static void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var link = (LinkInfo)e.Link.LinkData;
            if (link.Command.CanExecute(link.CommandArgs))
                link.Command.Execute(link.CommandArgs);
        }
    }
}
