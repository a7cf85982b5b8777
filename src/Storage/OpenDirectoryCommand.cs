namespace Storage
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using AppEventLog;

    /// <summary>
    /// Opens a folder in the system's file browser.
    /// </summary>
    public class OpenDirectoryCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is OpenDirectoryEventArgs args && Directory.Exists(args.FolderPath);

        public void Execute(CommandArgs e)
        {
            if (CanExecute(e))
            {
                Open(((OpenDirectoryEventArgs)e).FolderPath);
            }
        }

        /// <summary>Opens the folder; where the system has no file browser, its path is shown to open by hand.</summary>
        internal static void Open(string folderPath)
        {
            try
            {
                Process.Start(folderPath);
            }
            catch (Win32Exception)
            {
                MessageBox.Show("Unable to open the folder. Please open " + folderPath + " manually.", "Folder", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
