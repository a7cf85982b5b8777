namespace DSUtilities.IO
{
    /// <summary>
    /// Checks folders the program reads and writes.
    /// </summary>
    public interface IDirectoryValidator
    {
        /// <summary>Checks that the folder exists and, as asked, that it can be read and written.</summary>
        DirectoryValidationResult Validate(string path, bool checkRead, bool checkWrite);

        /// <summary>The bytes free to the user on the drive holding the path; 0 when unknown.</summary>
        ulong GetFreeDiskSpace(string path);
    }
}
