namespace SMPCustomControls
{
    using System.Windows.Forms;
    using Logging;
    using RecordingSupport;
    using SecurityMonitorPro;

    /// <summary>
    /// Tells that a folder the program needs cannot be used and offers to change it on its settings
    /// tab, and, for a network folder, to check the connection first.
    /// </summary>
    public class FolderCheckDialog : PlainDialog
    {
        private readonly SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tab;

        private readonly string folderPath;

        public FolderCheckDialog(SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tab, string folderPath, bool networkFolderWithIpExists)
            : this("Folder not accessible",
                  "The folder \"" + folderPath + "\" cannot be used. Choose another folder or make this one accessible.",
                  folderPath, tab, networkFolderWithIpExists, MessageBoxIcon.Warning)
        {
        }

        protected FolderCheckDialog(string title, string message, string folderPath, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tab, bool offerConnectionCheck, MessageBoxIcon icon)
            : base(title, 460, 190)
        {
            this.tab = tab;
            this.folderPath = folderPath;
            AddMessage(message, icon);
            CancelButton = AddButton("Close", DialogResult.Cancel);
            AcceptButton = AddButton("Change folder", DialogResult.Yes);
            if (offerConnectionCheck)
            {
                AddButton("Check connection", DialogResult.Retry);
            }
        }

        /// <summary>Runs the chosen action once the dialog has closed.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.Retry)
            {
                new CheckConnectionCommand().Execute(null);
            }
            else if (DialogResult == DialogResult.Yes)
            {
                new FolderOpenAction().Execute(new SettingsTabCommandArgs(tab, true, folderPath));
            }
        }
    }
}
