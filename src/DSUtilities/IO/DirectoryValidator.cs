/*
 * Turns a folder check into one DirectoryValidationResultType by testing for an empty path, then a
 * missing root or folder, then an unreachable network path, then trial reads and writes. Access
 * and IO exceptions become findings instead of leaving the method. Free space is read with statvfs
 * on the nearest existing ancestor folder.
 */
namespace DSUtilities.IO
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security;
    using Mono.Unix.Native;

    /// <summary>
    /// Checks a folder through the file system: its root, its existence, then reading and
    /// writing (a read-only folder, or one where a file cannot be created, is access denied).
    /// </summary>
    internal sealed class DirectoryValidator : IDirectoryValidator
    {
        public DirectoryValidationResult Validate(string path, bool checkRead, bool checkWrite) =>
            new DirectoryValidationResult(Check(path, checkRead, checkWrite));

        public ulong GetFreeDiskSpace(string path)
        {
            try
            {
                // The file system that holds the path's nearest existing folder is measured, also
                // one that DriveInfo does not list (a tmpfs or network mount).
                string folder = Path.GetFullPath(path);
                // Walks up the path, e.g. from /mnt/data/new/sub to /mnt/data when only that
                // folder exists; GetDirectoryName of a root returns null, which ends the loop.
                while (folder != null && !Directory.Exists(folder))
                {
                    folder = Path.GetDirectoryName(folder);
                }

                // f_bavail counts the blocks free to unprivileged users and f_frsize gives their
                // size in bytes; a non-zero return from statvfs gives 0.
                return Syscall.statvfs(folder, out Statvfs stat) == 0 ? stat.f_bavail * stat.f_frsize : 0;
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is SecurityException || ex is NotSupportedException)
            {
                return 0;
            }
        }

        private static DirectoryValidationResultType Check(string path, bool checkRead, bool checkWrite)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return DirectoryValidationResultType.PathIsEmpty;
            }

            try
            {
                if (!Directory.Exists(path))
                {
                    // The root is taken from the full path, so a relative path is judged by the
                    // drive or share it resolves to.
                    string root = Path.GetPathRoot(Path.GetFullPath(path));
                    // On a network path, a reachable root means only the folder is missing, while
                    // an unreachable root means the share itself cannot be reached.
                    if (NativeMethods.PathIsNetworkPath(path))
                    {
                        return Directory.Exists(root) ? DirectoryValidationResultType.DirectoryDoesntExist : DirectoryValidationResultType.NetworkPathNotAvailable;
                    }

                    // A missing or empty root is reported as an invalid root rather than as a
                    // missing folder.
                    return string.IsNullOrEmpty(root) || !Directory.Exists(root) ? DirectoryValidationResultType.InvalidRootFolder : DirectoryValidationResultType.DirectoryDoesntExist;
                }

                if (checkRead)
                {
                    // Reading a single entry is enough to hit a list-permission denial, which
                    // arrives as an exception caught below.
                    Directory.EnumerateFileSystemEntries(path).FirstOrDefault();
                }

                if (checkWrite)
                {
                    if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
                    {
                        return DirectoryValidationResultType.AccessDenied;
                    }

                    // A random name avoids touching an existing file, and creating then deleting
                    // an empty file shows real write access that attributes alone cannot.
                    string probe = Path.Combine(path, Path.GetRandomFileName());
                    File.WriteAllBytes(probe, new byte[0]);
                    File.Delete(probe);
                }

                return DirectoryValidationResultType.Valid;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is SecurityException)
            {
                return DirectoryValidationResultType.AccessDenied;
            }
            catch (IOException)
            {
                // Any other IO failure is reported with the alias of NetworkPathNotAvailable.
                return DirectoryValidationResultType.CannotPerformDiskIO;
            }
        }
    }
}
