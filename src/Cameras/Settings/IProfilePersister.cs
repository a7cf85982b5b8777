namespace Cameras.Settings
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads the upload profiles of a database.
    /// </summary>
    public interface IProfilePersister
    {
        IEnumerable<FileUploader.IUploadProfile> GetAllProfiles();
    }
}
