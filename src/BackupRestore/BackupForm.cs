/*
 * Shows a dialog with a file box and Browse button and, on OK, copies the program's database file
 * to the named path, overwriting any file there. The copy runs inside ValidateInput, so each
 * failed check or copy comes back as message text, and null is returned only after the file is
 * written.
 */
namespace BackupRestore
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using SecurityMonitorPro;
    using Settings.DBPersisters;

    /// <summary>Backs the program's database (settings, cameras, schedules, media list) up to a file the user names.</summary>
    public class BackupForm : PlainDialog
    {
        private readonly TextBox fileName = new TextBox { Dock = DockStyle.Top };

        /// <summary>
        /// The default name carries the current date in year-month-day form, so backups made on
        /// different days get different names.
        /// </summary>
        public BackupForm()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Backup " + DateTime.Now.ToString("yyyy-MM-dd") + ".bak"))
        {
        }

        /// <summary>Opens the dialog with the backup file named.</summary>
        public BackupForm(string backupFileName)
            : base("Back up", 460, 150)
        {
            var panel = AddBody(new Panel { Padding = new Padding(10) });
            panel.Controls.Add(new Button { Text = "Browse...", Dock = DockStyle.Top, AutoSize = true });
            // Controls[0] is the Browse button, the only control added so far.
            panel.Controls[0].Click += (s, e) => Browse();
            panel.Controls.Add(fileName);
            // Top-docked controls added later sit higher, so the label appears above the box and
            // the box above the button.
            panel.Controls.Add(new Label { Text = "Back up the program's settings and data to:", Dock = DockStyle.Top, Height = 20 });
            fileName.Text = backupFileName;
            AddOkCancel();
        }

        /// <summary>The file the backup is written to.</summary>
        public string BackupFileName
        {
            // Trimmed so stray spaces around a typed or pasted path don't reach the checks or the
            // copy.
            get => fileName.Text.Trim();
            set => fileName.Text = value;
        }

        protected override string ValidateInput()
        {
            if (!File.Exists(ApplicationDatabaseManager.DatabaseFilePath))
            {
                return "There is no data to back up yet.";
            }

            try
            {
                // GetFullPath resolves a relative name against the current directory; bad
                // characters or overlong paths throw and get the same message below.
                var folder = Path.GetDirectoryName(Path.GetFullPath(BackupFileName));
                if (BackupFileName.Length == 0 || !Directory.Exists(folder))
                {
                    return "Choose a file in an existing folder.";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                return "Choose a file in an existing folder.";
            }

            try
            {
                File.Copy(ApplicationDatabaseManager.DatabaseFilePath, BackupFileName, true);
                return null;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return "The backup could not be written: " + e.Message;
            }
        }

        private void Browse()
        {
            using (var dialog = new SaveFileDialog { FileName = BackupFileName, Filter = "Backup (*.bak)|*.bak|All files|*.*" })
            {
                // Only an OK choice replaces the name; cancelling keeps what was typed.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    BackupFileName = dialog.FileName;
                }
            }
        }
    }
}
