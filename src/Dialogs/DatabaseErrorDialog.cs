namespace Dialogs
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>Tells that the program's database could not be opened, so the program cannot start.</summary>
    public class DatabaseErrorDialog : PlainDialog
    {
        public DatabaseErrorDialog()
            : base("Database error", 440, 170)
        {
            AddMessage("The program's database could not be opened or created, so the program cannot start. Check that the data folder is writable and that the disk has free space.", MessageBoxIcon.Error);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
