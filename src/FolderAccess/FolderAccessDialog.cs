namespace FolderAccess
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>Tells that access to one of the program's data folders is denied.</summary>
    public class FolderAccessDialog : PlainDialog
    {
        public FolderAccessDialog(string folderPath)
            : base("Folder access denied", 460, 170)
        {
            AddMessage("Access to the folder \"" + folderPath + "\" is denied. Give your user account full access to it, then start the program again.", MessageBoxIcon.Error);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
