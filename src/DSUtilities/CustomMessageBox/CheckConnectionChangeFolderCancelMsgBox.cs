namespace DSUtilities.CustomMessageBox
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>
    /// Tells that a network folder cannot be reached and asks whether to check the connection,
    /// change the folder or cancel.
    /// </summary>
    public class CheckConnectionChangeFolderCancelMsgBox : PlainDialog
    {
        public CheckConnectionChangeFolderCancelMsgBox(string message, string title, MessageBoxIcon icon)
            : base(title, 440, 180)
        {
            AddMessage(message, icon);
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AddButton("Change folder", DialogResult.Yes);
            AcceptButton = AddButton("Check connection", DialogResult.Retry);
        }

        /// <summary>Shows the dialog modally and returns the user's choice.</summary>
        public new CustomDialogResult ShowDialog()
        {
            switch (base.ShowDialog())
            {
                case DialogResult.Retry:
                    return CustomDialogResult.CheckConnection;
                case DialogResult.Yes:
                    return CustomDialogResult.ChangeFolder;
                default:
                    return CustomDialogResult.Cancel;
            }
        }
    }
}
