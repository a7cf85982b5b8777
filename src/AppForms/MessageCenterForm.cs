namespace AppForms
{
    /// <summary>The backup dialog as the command line opens it, with the backup file it names.</summary>
    public class MessageCenterForm : BackupRestore.BackupForm
    {
        public MessageCenterForm(string view)
            : base(view)
        {
        }
    }
}
