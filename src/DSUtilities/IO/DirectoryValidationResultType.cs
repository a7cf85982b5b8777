namespace DSUtilities.IO
{
    /// <summary>
    /// What a directory check found. Callers name one finding several ways; those names are
    /// aliases of one value.
    /// </summary>
    public enum DirectoryValidationResultType
    {
        /// <summary>The folder exists and can be read and written.</summary>
        Valid,

        PathIsEmpty,
        MissingEventLogLocationFolderPath = PathIsEmpty,

        /// <summary>The drive or share root of the path does not exist.</summary>
        InvalidRootFolder,

        DirectoryDoesntExist,

        AccessDenied,
        NoAccessPermission = AccessDenied,
        UnableToAccessFolderAccessDenied = AccessDenied,

        /// <summary>A network folder that cannot be reached.</summary>
        NetworkPathNotAvailable,
        DirectoryServerUnavailable = NetworkPathNotAvailable,
        CannotPerformDiskIO = NetworkPathNotAvailable,
        UnableToAccessFolderMightBeNetworkJailed = NetworkPathNotAvailable
    }
}
