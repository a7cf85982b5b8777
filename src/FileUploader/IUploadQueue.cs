namespace FileUploader
{
    using System;
    using System.Collections.Generic;

    /// <summary>The files of each profile waiting for upload or failed.</summary>
    public interface IUploadQueue
    {
        IEnumerable<IFileSpecifications> GetAllQueuedFiles(string profileGuid);

        IEnumerable<IFileSpecifications> GetFailedFiles(string profileGuid);

        /// <summary>Takes the file out of the waiting and the failed files.</summary>
        void RemoveFile(string profileGuid, Guid fileGuid);

        void QueueFile(string profileGuid, IFileSpecifications file);
    }
}
