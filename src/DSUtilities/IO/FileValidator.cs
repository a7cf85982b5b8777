namespace DSUtilities.IO
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Security;

    /// <summary>
    /// Checks files by opening them; the Windows-only members are in stubs/Windows.
    /// </summary>
    internal sealed partial class FileValidator : IFileValidator
    {
        public bool HasReadAccessToFile(string filePath) => CanOpen(filePath, FileAccess.Read);

        /// <summary>A read-only file, or one that cannot be opened for writing, is not writable.</summary>
        public bool HasWriteAccessToFile(string filePath) =>
            File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) == 0 && CanOpen(filePath, FileAccess.Write);

        public string GetDefaultFileName(string prefix) =>
            prefix + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);

        private static bool CanOpen(string filePath, FileAccess access)
        {
            try
            {
                using (new FileStream(filePath, FileMode.Open, access, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }
    }
}
