/*
 * Uploads one profile's queued files, one at a time, on a background thread that Start creates
 * when files are queued and that ends itself once the queue is empty or Stop is asked for. The
 * lists, the counter and the worker reference are read and changed under syncLock, while network
 * calls run outside it. A file leaves the queue only when it is uploaded (and counted) or fails
 * (and moves to the failed list, with the connection dropped so the next file reconnects).
 */
namespace FileUploader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using FtpTransferCore;
    using FtpTransferCore.FtpComponentContract.Enums;
    using RebexFtpComponent;
    using SecurityMonitorPro;

    /// <summary>
    /// Uploads the files queued for one profile, one after another on a background thread, over
    /// one connection. A file that cannot be uploaded goes to the failed files.
    /// </summary>
    public sealed class FtpUploader
    {
        private readonly object syncLock = new object();
        private readonly string profileGuid;
        private readonly List<IFileSpecifications> queuedFiles = new List<IFileSpecifications>();
        private readonly List<IFileSpecifications> failedFiles = new List<IFileSpecifications>();
        private Thread worker;
        private IFtpClient client;
        private bool stopping;
        private int uploadedFilesCount;

        public FtpUploader(string profileGuid)
        {
            this.profileGuid = profileGuid;
        }

        public event EventHandler<FileUploaderStatusChangedEventArgs> StatusChanged;

        /// <summary>The profile as the profile manager has it now.</summary>
        public IFtpUploadProfile Profile
        {
            // Looked up on each read, so a profile edited while files wait takes effect at the
            // next connection.
            get { return (IFtpUploadProfile)FtpProfileManager.Instance.GetProfile(profileGuid); }
        }

        /// <summary>Files uploaded since the count was last reset.</summary>
        public int UploadedFilesCount
        {
            get { lock (syncLock) return uploadedFilesCount; }
        }

        public void ResetUploadedFilesCount()
        {
            lock (syncLock)
                uploadedFilesCount = 0;
        }

        public IList<IFileSpecifications> GetQueuedFiles()
        {
            lock (syncLock)
                return queuedFiles.ToArray();
        }

        public IList<IFileSpecifications> GetFailedFiles()
        {
            lock (syncLock)
                return failedFiles.ToArray();
        }

        public void Queue(IFileSpecifications file)
        {
            lock (syncLock)
                queuedFiles.Add(file);
        }

        public void Remove(Guid fileGuid)
        {
            lock (syncLock)
            {
                // Removing the file being uploaded does not stop its transfer; if that transfer
                // then fails, the file is not put in the failed list because it is no longer
                // queued.
                queuedFiles.RemoveAll(f => f.Guid == fileGuid);
                failedFiles.RemoveAll(f => f.Guid == fileGuid);
            }
        }

        /// <summary>Puts the failed files back in the queue.</summary>
        public void RequeueFailedFiles()
        {
            lock (syncLock)
            {
                // Failed files go after those still waiting; if the worker has ended, Start is
                // needed to upload them.
                queuedFiles.AddRange(failedFiles);
                failedFiles.Clear();
            }
        }

        /// <summary>Starts the upload thread unless it runs already.</summary>
        public void Start()
        {
            lock (syncLock)
            {
                // Clearing stopping first also cancels a Stop the running worker has not yet seen,
                // so that thread carries on instead of a second one starting.
                stopping = false;
                if (worker != null || queuedFiles.Count == 0)
                    return;
                worker = new Thread(UploadQueuedFiles) { IsBackground = true };
                worker.Start();
            }
        }

        /// <summary>Ends the upload thread after the current file, aborting its transfer; the queue is kept.</summary>
        public void Stop()
        {
            IFtpClient current;
            lock (syncLock)
            {
                stopping = true;
                current = client;
            }
            // Only a busy client is aborted; between files the worker sees stopping at its next
            // check and ends without taking another file.
            if (current != null && current.IsBusy)
                current.AbortTransfer();
        }

        private void UploadQueuedFiles()
        {
            while (true)
            {
                IFileSpecifications file;
                lock (syncLock)
                {
                    if (stopping || queuedFiles.Count == 0)
                    {
                        // Clearing worker in the same lock that sees the empty queue lets a Start
                        // called right afterwards create a new thread instead of returning early.
                        worker = null;
                        break;
                    }
                    // The file stays queued while it uploads, so GetQueuedFiles still lists it and
                    // Remove can still reach it.
                    file = queuedFiles[0];
                }
                // Raised on the worker thread, so handlers that touch controls must marshal the
                // call themselves.
                StatusChanged?.Invoke(this, new FileUploaderStatusChangedEventArgs(FileUploaderStatus.Uploading, file));
                try
                {
                    Connect().UploadFile(file.SourceFilePath, GetRemotePath(file));
                    // For Move the local file is deleted only after a successful upload; a failing
                    // delete sends the already uploaded file to the failed list.
                    if (file.ActionType == ActionType.Move)
                        File.Delete(file.SourceFilePath);
                    lock (syncLock)
                    {
                        queuedFiles.Remove(file);
                        uploadedFilesCount++;
                    }
                }
                catch (Exception)
                {
                    lock (syncLock)
                    {
                        if (queuedFiles.Remove(file))
                            failedFiles.Add(file);
                    }
                    // After any error the next file connects anew instead of reusing a client in
                    // an unknown state.
                    Disconnect();
                    StatusChanged?.Invoke(this, new FileUploaderStatusChangedEventArgs(FileUploaderStatus.FailedToUpload, file));
                }
            }
            // Runs on every exit from the loop, so an ended worker keeps no connection.
            Disconnect();
        }

        private static string GetRemotePath(IFileSpecifications file)
        {
            string name = file.DestinationFileName ?? Path.GetFileName(file.SourceFilePath);
            // For example, folder "/cams/" and file "a.jpg" give "/cams/a.jpg"; a null or empty
            // folder leaves just the name.
            return string.IsNullOrEmpty(file.DestinationFolderPath) ? name : file.DestinationFolderPath.TrimEnd('/', '\\') + "/" + name;
        }

        /// <summary>The open connection, made first when there is none; a refused login throws.</summary>
        private IFtpClient Connect()
        {
            // Only the worker thread sets or clears client, so it can read the field here without
            // the lock.
            if (client != null)
                return client;
            IFtpClient newClient = Open(Profile);
            lock (syncLock)
                client = newClient;
            return newClient;
        }

        /// <summary>Connects and logs in with a profile; a refused connection or login throws.</summary>
        public static IFtpClient Open(IFtpUploadProfile profile)
        {
            IFtpClient newClient = FtpClientFactory.Instance.CreateClient(ComponentFactory.Instance, FtpSettingsConverter.GetConnectionSettings(profile));
            Exception error = null;
            var connectionSignal = new ManualResetEventSlim();
            var sftpClient = newClient as SftpClient;
            if (sftpClient != null)
                sftpClient.ValidateFingerprint += (sender, e) => e.Accept = true;
            // Each status change records its error and releases the wait below.
            newClient.ConnectionStatusChanged += (sender, e) =>
            {
                error = e.Error;
                connectionSignal.Set();
            };
            newClient.OpenConnection();
            // The wait has no timeout, so this blocks until the client reports a status change.
            connectionSignal.Wait();
            if (newClient.ConnectionStatus != ConnectionStatus.Connected)
            {
                newClient.Dispose();
                throw new IOException(profile.Host, error);
            }
            return newClient;
        }

        private void Disconnect()
        {
            IFtpClient current;
            lock (syncLock)
            {
                // The field is cleared before closing, so Stop no longer finds this client to
                // abort.
                current = client;
                client = null;
            }
            if (current == null)
                return;
            try
            {
                current.CloseConnection();
            }
            catch (Exception)
            {
                // The connection is dropped either way.
            }
            current.Dispose();
        }
    }
}
