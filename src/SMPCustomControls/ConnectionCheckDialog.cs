namespace SMPCustomControls
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>
    /// Tells that a folder on the network cannot be reached and offers to check the connection or
    /// to change the folder on its settings tab.
    /// </summary>
    public class ConnectionCheckDialog : FolderCheckDialog
    {
        public ConnectionCheckDialog(string message, string title, string folderPath, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tab, MessageBoxIcon icon)
            : base(title, message, folderPath, tab, true, icon)
        {
        }
    }
}
