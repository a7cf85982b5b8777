// Stand-in for the Windows-only parts of the file validator: WOW64 file-system redirection and
// the file's security descriptor, neither of which exists under Mono.
namespace DSUtilities.IO
{
    using System;

    internal sealed partial class FileValidator
    {
        /// <summary>No redirection exists to turn off; the old value is left as it is.</summary>
        public void DisableWow64Redirection(ref IntPtr oldValue)
        {
        }

        public void RevertWow64Redirection(ref IntPtr oldValue)
        {
        }

        /// <summary>Windows access rules are not kept here; a missing file is reported as on Windows.</summary>
        public void ApplySecurityAttributes(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                throw new System.IO.FileNotFoundException(null, filePath);
            }
        }
    }
}
