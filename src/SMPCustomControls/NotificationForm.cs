namespace SMPCustomControls
{
    using System.Windows.Forms;

    /// <summary>
    /// A window that tells the user about a problem a settings window can fix; it is closed when
    /// that settings window is opened.
    /// </summary>
    public class NotificationForm : Form
    {
        private readonly NotificationWindowType windowType;

        public NotificationForm(NotificationWindowType windowType = NotificationWindowType.None)
        {
            this.windowType = windowType;
        }

        public NotificationWindowType GetWindowType()
        {
            return windowType;
        }

        /// <summary>Closes the window from any thread.</summary>
        public void CloseNotification()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Close));
            else
                Close();
        }
    }
}
