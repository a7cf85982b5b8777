namespace FtpTransferCore
{
    using System;
    using FtpTransferCore.FtpComponentContract.Enums;
    using FtpTransferCore.FtpComponentContract.EventArgs;

    /// <summary>A connection to an FTP, FTPS or SFTP server.</summary>
    public interface IFtpClient : IDisposable
    {
        event EventHandler<ValidatingCertificateEventArgs> ValidatingCertificate;

        event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;

        ConnectionStatus ConnectionStatus { get; }

        /// <summary>True while a transfer runs.</summary>
        bool IsBusy { get; }

        /// <summary>Connects and logs in in the background; the outcome comes as <see cref="ConnectionStatusChanged"/>.</summary>
        void OpenConnection();

        void CloseConnection();

        /// <summary>Ends a running transfer by dropping the connection.</summary>
        void AbortTransfer();

        bool IsDirectoryExists(string path);

        /// <summary>Creates the directory with any missing parents; false when the server refuses.</summary>
        bool CreateDirectory(string path);

        /// <summary>Uploads a local file, replacing one of the same name.</summary>
        void UploadFile(string localPath, string remotePath);
    }
}
