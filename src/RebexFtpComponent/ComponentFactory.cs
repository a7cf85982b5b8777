namespace RebexFtpComponent
{
    using FtpTransferCore;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract.Enums;

    /// <summary>Creates the transfer component's clients: SFTP over SSH.NET, FTP and FTPS over FluentFTP.</summary>
    public sealed class ComponentFactory
    {
        public static ComponentFactory Instance { get; } = new ComponentFactory();

        public IFtpClient CreateClient(FtpConnectionSettings settings)
        {
            if (settings.Protocol == TransferProtocol.Sftp)
                return new SftpClient(settings);
            return new FtpClient(settings);
        }
    }
}
