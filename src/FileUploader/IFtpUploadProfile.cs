namespace FileUploader
{
    using Uploads;

    /// <summary>An FTP, FTPS or SFTP server and the account files are uploaded with.</summary>
    public interface IFtpUploadProfile : IUploadProfile
    {
        string Host { get; }

        int Port { get; }

        string UserName { get; }

        string Password { get; }

        bool IsAnonymousLogin { get; }

        TransferProtocol Protocol { get; }

        FtpConnectionMode Mode { get; }

        FtpSslMode SslMode { get; }

        ProxySetting ProxySetting { get; }
    }
}
