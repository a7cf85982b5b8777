/*
 * Routes queue and upload calls to one FtpUploader per profile Guid and creates each uploader the
 * first time its Guid is used. The dictionary is shared between threads and read only under its
 * own lock. Calls that act on every uploader first copy the current ones under the lock, then
 * start, stop or requeue them outside it.
 */
namespace FileUploader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Uploads;

    /// <summary>Keeps one <see cref="FtpUploader"/> per profile and hands the work to it.</summary>
    public sealed class UploadManager : IUploadManager, IUploadQueue
    {
        /// <summary>
        /// Keys are compared case-insensitively, so Guid strings differing only in letter case
        /// share one uploader.
        /// </summary>
        private readonly Dictionary<string, FtpUploader> uploaders = new Dictionary<string, FtpUploader>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Any Guid, even one with no matching profile, gets an uploader; querying or removing
        /// files therefore creates one as a side effect.
        /// </summary>
        public FtpUploader GetUploader(string profileGuid)
        {
            lock (uploaders)
            {
                FtpUploader uploader;
                if (!uploaders.TryGetValue(profileGuid, out uploader))
                    uploaders.Add(profileGuid, uploader = new FtpUploader(profileGuid));
                return uploader;
            }
        }

        public void QueueFile(string profileGuid, IFileSpecifications file)
        {
            GetUploader(profileGuid).Queue(file);
        }

        public void StartUploads(string profileGuid)
        {
            GetUploader(profileGuid).Start();
        }

        public void StartUploads()
        {
            foreach (FtpUploader uploader in GetUploaders())
                uploader.Start();
        }

        /// <summary>
        /// Failed files are put back in the queue before the uploader starts, so the same start
        /// pass picks them up.
        /// </summary>
        public void RetryUploadForFailedFiles()
        {
            foreach (FtpUploader uploader in GetUploaders())
            {
                uploader.RequeueFailedFiles();
                uploader.Start();
            }
        }

        public IEnumerable<IFileSpecifications> GetAllQueuedFiles(string profileGuid)
        {
            return GetUploader(profileGuid).GetQueuedFiles();
        }

        public IEnumerable<IFileSpecifications> GetFailedFiles(string profileGuid)
        {
            return GetUploader(profileGuid).GetFailedFiles();
        }

        public void RemoveFile(string profileGuid, Guid fileGuid)
        {
            GetUploader(profileGuid).Remove(fileGuid);
        }

        /// <summary>Stops every upload thread; the queues are kept.</summary>
        public void StopUploads()
        {
            foreach (FtpUploader uploader in GetUploaders())
                uploader.Stop();
        }

        /// <summary>
        /// Returns a copy of the uploaders taken under the lock; uploaders added after this call
        /// are not part of it.
        /// </summary>
        private List<FtpUploader> GetUploaders()
        {
            lock (uploaders)
                return uploaders.Values.ToList();
        }
    }
}
