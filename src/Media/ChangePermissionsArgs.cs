namespace Media
{
    using AppEventLog;

    /// <summary>Names the folder whose access permissions a link asks to change.</summary>
    public class ChangePermissionsArgs : CommandArgs
    {
        /// <summary>Creates the arguments for a folder.</summary>
        public ChangePermissionsArgs(string folderPath)
        {
            FolderPath = folderPath;
        }

        /// <summary>Gets the folder.</summary>
        public string FolderPath { get; }
    }
}
