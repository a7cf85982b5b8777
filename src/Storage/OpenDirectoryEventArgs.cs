namespace Storage
{
    using AppEventLog;

    /// <summary>
    /// The folder an OpenDirectoryCommand opens.
    /// </summary>
    public class OpenDirectoryEventArgs : CommandArgs
    {
        public OpenDirectoryEventArgs(string folderPath)
        {
            FolderPath = folderPath;
        }

        public string FolderPath { get; }
    }
}
