namespace DSUtilities.IO
{
    using System;

    /// <summary>
    /// Checks files the program uses.
    /// </summary>
    public interface IFileValidator
    {
        bool HasReadAccessToFile(string filePath);

        bool HasWriteAccessToFile(string filePath);

        /// <summary>A name stamped with the current date and time, after the prefix.</summary>
        string GetDefaultFileName(string prefix);

        void DisableWow64Redirection(ref IntPtr oldValue);

        void RevertWow64Redirection(ref IntPtr oldValue);

        void ApplySecurityAttributes(string filePath);
    }
}
