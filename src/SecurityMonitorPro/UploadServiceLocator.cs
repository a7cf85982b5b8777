/*
 * Gives the program one UploadManager, created with the static instance. The static getters hand
 * it out as an IUploadManager or an IUploadQueue. The instance methods look up a profile's
 * uploader by its GUID string and forward status handlers and uploaded-file counts to it. Dispose
 * calls StopUploads but keeps the instance, so later calls still reach the same manager.
 */
namespace SecurityMonitorPro
{
    using System;
    using FileUploader;
    using Uploads;

    /// <summary>Reaches the one upload manager of the program and its per-profile uploaders.</summary>
    public sealed class UploadServiceLocator : IDisposable
    {
        private static readonly UploadServiceLocator instance = new UploadServiceLocator();
        private readonly UploadManager uploadManager = new UploadManager();

        public static UploadServiceLocator GetInstance()
        {
            return instance;
        }

        public static IUploadManager GetUploadManager()
        {
            return instance.uploadManager;
        }

        public static IUploadQueue GetUploadQueue()
        {
            return instance.uploadManager;
        }

        /// <summary>
        /// The uploader is looked up again on every call. To remove a handler, pass the same
        /// delegate and the same profile GUID that were used to add it.
        /// </summary>
        public void AddFileUploaderStatusChangedEventHandler(string profileGuid, EventHandler<FileUploaderStatusChangedEventArgs> handler)
        {
            uploadManager.GetUploader(profileGuid).StatusChanged += handler;
        }

        public void RemoveFileUploaderStatusChangedEventHandler(string profileGuid, EventHandler<FileUploaderStatusChangedEventArgs> handler)
        {
            uploadManager.GetUploader(profileGuid).StatusChanged -= handler;
        }

        public int GetCurrentUploadedFilesCount(string profileGuid)
        {
            return uploadManager.GetUploader(profileGuid).UploadedFilesCount;
        }

        public void ResetCurrentUploadedFilesCount(string profileGuid)
        {
            uploadManager.GetUploader(profileGuid).ResetUploadedFilesCount();
        }

        /// <summary>Stops the uploads at shutdown.</summary>
        public void Dispose()
        {
            uploadManager.StopUploads();
        }
    }
}
