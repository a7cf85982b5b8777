namespace Uploads
{
    using FileUploader;

    /// <summary>Uploads queued files to their profiles in the background.</summary>
    public interface IUploadManager
    {
        void QueueFile(string profileGuid, IFileSpecifications file);

        /// <summary>Starts uploading the profile's queued files unless it is already at it.</summary>
        void StartUploads(string profileGuid);

        void StartUploads();

        /// <summary>Queues every failed file again and starts uploading.</summary>
        void RetryUploadForFailedFiles();
    }
}
