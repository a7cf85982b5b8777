namespace FileSearcher.BackupFileSearch
{
    using System.Windows.Forms;

    /// <summary>
    /// The progress window of a search for backup files; while it is the top form the hidden-mode
    /// hot key is ignored.
    /// </summary>
    public class BackupFileSearchProgressForm : Form
    {
    }
}
