namespace SecurityMonitorPro
{
    using System.Windows.Forms;

    /// <summary>Asks whether to switch to hidden mode, where the program keeps working without windows.</summary>
    public class SendEmailForm : PlainDialog
    {
        public SendEmailForm()
            : base("Hidden mode", 440, 170)
        {
            AddMessage("The program's windows will be hidden while monitoring goes on. Press the hidden mode hot key to show them again. Continue?", MessageBoxIcon.Question);
            CancelButton = AddButton("No", DialogResult.No);
            AcceptButton = AddButton("Yes", DialogResult.Yes);
        }

        /// <summary>Whether the user confirmed.</summary>
        public bool IsSendEmail()
        {
            return DialogResult == DialogResult.Yes;
        }
    }
}
