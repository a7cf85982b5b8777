namespace DSUtilities.CustomMessageBox
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>A message with an icon and a single OK button.</summary>
    public class MessageBoxWithOkButton : PlainDialog
    {
        public MessageBoxWithOkButton(string caption, string message, MessageBoxIcon icon)
            : base(caption, 420, 170)
        {
            AddMessage(message, icon);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
