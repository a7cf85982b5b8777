/*
 * Shared base of the FTP and SFTP clients: the public calls go through the abstract Login,
 * Disconnect, DirectoryExists, MakeDirectory and Upload steps, and each protocol subclass fills
 * those in. OpenConnection runs Login on a new background thread and reports the outcome only
 * through ConnectionStatusChanged, so callers learn the result from that event rather than from
 * the call returning. Directory and upload calls run on the caller's thread inside Transfer, which
 * counts them in busyCount for IsBusy. SetStatus updates ConnectionStatus and then raises the
 * event.
 */
namespace RebexFtpComponent
{
    using System;
    using System.Threading;
    using FtpTransferCore;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract.Enums;
    using FtpTransferCore.FtpComponentContract.EventArgs;

    /// <summary>What the FTP and SFTP clients share: the background connect, the status and the busy flag.</summary>
    public abstract class ClientBase : IFtpClient
    {
        /// <summary>
        /// Number of transfers running now. It is changed only with Interlocked, so calls on
        /// different threads are each counted, and IsBusy treats any value above zero as busy.
        /// </summary>
        private int busyCount;

        protected ClientBase(FtpConnectionSettings settings)
        {
            Settings = settings;
        }

        public event EventHandler<ValidatingCertificateEventArgs> ValidatingCertificate;

        public event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;

        public ConnectionStatus ConnectionStatus { get; private set; }

        public bool IsBusy
        {
            get { return busyCount > 0; }
        }

        protected FtpConnectionSettings Settings { get; }

        /// <summary>
        /// With the anonymous flag set, the settings' user name and password are ignored and the
        /// fixed anonymous pair is sent instead.
        /// </summary>
        protected string LoginName
        {
            get { return Settings.UseAnonymousCredential ? "anonymous" : Settings.UserName; }
        }

        protected string LoginPassword
        {
            get { return Settings.UseAnonymousCredential ? "anonymous@" : Settings.Password; }
        }

        /// <summary>
        /// Returns at once. The thread is a background thread, so it won't keep the process alive,
        /// and the result arrives as a ConnectionStatusChanged event raised on that thread.
        /// </summary>
        public void OpenConnection()
        {
            new Thread(Connect) { IsBackground = true }.Start();
        }

        public void CloseConnection()
        {
            // Does nothing unless connected, so closing twice or after a failed connect raises no
            // event.
            if (ConnectionStatus != ConnectionStatus.Connected)
                return;
            Disconnect();
            SetStatus(ConnectionStatus.NotConnected, null);
        }

        /// <summary>
        /// Unlike CloseConnection it skips the status check: it always calls Disconnect and always
        /// reports NotConnected.
        /// </summary>
        public void AbortTransfer()
        {
            Disconnect();
            SetStatus(ConnectionStatus.NotConnected, null);
        }

        public bool IsDirectoryExists(string path)
        {
            return Transfer(() => DirectoryExists(path));
        }

        public bool CreateDirectory(string path)
        {
            return Transfer(() => MakeDirectory(path));
        }

        /// <summary>
        /// The lambda returns true only to fit Transfer's signature; upload failures come out as
        /// exceptions from Upload.
        /// </summary>
        public void UploadFile(string localPath, string remotePath)
        {
            Transfer(() =>
            {
                Upload(localPath, remotePath);
                return true;
            });
        }

        public abstract void Dispose();

        protected abstract void Login();

        protected abstract void Disconnect();

        protected abstract bool DirectoryExists(string path);

        protected abstract bool MakeDirectory(string path);

        protected abstract void Upload(string localPath, string remotePath);

        /// <summary>Asks the subscribers whether to trust a server certificate.</summary>
        protected bool OnValidatingCertificate(ValidatingCertificateEventArgs e)
        {
            // Subscribers decide by setting IsAccepted on the shared args. With several
            // subscribers the last one to set it wins, and with none the args' starting value is
            // returned.
            ValidatingCertificate?.Invoke(this, e);
            return e.IsAccepted;
        }

        private void Connect()
        {
            try
            {
                // Status becomes Connected only if Login returns without throwing.
                Login();
                SetStatus(ConnectionStatus.Connected, null);
            }
            catch (Exception error)
            {
                // Any exception from Login is caught and passed on in the event, since nothing
                // else would see an exception thrown on this thread.
                SetStatus(ConnectionStatus.Error, error);
            }
        }

        private bool Transfer(Func<bool> action)
        {
            // Counting up before the action and down in finally keeps busyCount balanced even when
            // the action throws, so IsBusy returns to false after a failed upload.
            Interlocked.Increment(ref busyCount);
            try
            {
                return action();
            }
            finally
            {
                Interlocked.Decrement(ref busyCount);
            }
        }

        private void SetStatus(ConnectionStatus status, Exception error)
        {
            ConnectionStatus = status;
            // The property is set before the event, so handlers that read ConnectionStatus see the
            // new value. The event runs on whichever thread called SetStatus.
            ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(status, error));
        }
    }
}
