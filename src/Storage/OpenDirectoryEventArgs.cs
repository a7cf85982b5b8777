namespace Storage
{
    using AppEventLog;

    /// <summary>
    /// The folder an OpenDirectoryCommand opens; given a file (the saved event log), its folder.
    /// </summary>
    public class OpenDirectoryEventArgs : CommandArgs
    {
        public OpenDirectoryEventArgs(string folderPath)
        {
            FolderPath = System.IO.File.Exists(folderPath) ? System.IO.Path.GetDirectoryName(folderPath) : folderPath;
        }

        public string FolderPath { get; }
    }
}
