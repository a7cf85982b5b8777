namespace DSUtilities.IO
{
    /// <summary>
    /// Creates the file and directory validators.
    /// </summary>
    public class IOFactory
    {
        public static IOFactory Instance { get; } = new IOFactory();

        public IFileValidator CreateFileValidator() => new FileValidator();

        public IDirectoryValidator CreateDirectoryValidator() => new DirectoryValidator();
    }
}
