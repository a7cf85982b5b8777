/*
 * Implements the ClientBase steps on a FluentFTP client that the constructor builds once from the
 * connection settings: proxy choice, credentials, encryption mode, data-connection mode and
 * certificate callback. Each step then maps to one FluentFTP call, and the certificate callback
 * hands the trust decision to ClientBase's ValidatingCertificate subscribers.
 */
namespace RebexFtpComponent
{
    using FluentFTP;
    using FluentFTP.Proxy.SyncProxy;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract.EventArgs;
    using ProxyType = FtpTransferCore.FtpComponentContract.Enums.ProxyType;

    /// <summary>FTP and FTPS over FluentFTP.</summary>
    public sealed class FtpClient : ClientBase
    {
        private readonly FluentFTP.FtpClient client;

        public FtpClient(FtpConnectionSettings settings)
            : base(settings)
        {
            // CreateClient picks a direct or proxied client, and the remaining settings are
            // applied to whichever one comes back.
            client = CreateClient(settings.ProxySetting, settings.Host, settings.Port);
            client.Credentials = new System.Net.NetworkCredential(LoginName, LoginPassword);
            // Protocol Ftps with SslMode Implicit gives Implicit, Ftps with any other SslMode
            // gives Explicit, and any other protocol gives None, so SslMode matters only for Ftps.
            client.Config.EncryptionMode = settings.Protocol != FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Ftps ? FtpEncryptionMode.None
                : settings.SslMode == FtpTransferCore.FtpComponentContract.Enums.SslMode.Implicit ? FtpEncryptionMode.Implicit : FtpEncryptionMode.Explicit;
            // Only FtpMode.Active selects active transfers; every other mode value falls back to
            // passive.
            client.Config.DataConnectionType = settings.Mode == FtpTransferCore.FtpComponentContract.Enums.FtpMode.Active ? FtpDataConnectionType.AutoActive : FtpDataConnectionType.AutoPassive;
            // The bool passed on is true only when the TLS check found no policy errors. FluentFTP
            // accepts the certificate exactly when the subscribers' answer is true.
            client.ValidateCertificate += (control, e) =>
                e.Accept = OnValidatingCertificate(new ValidatingCertificateEventArgs(e.Certificate, e.PolicyErrors == System.Net.Security.SslPolicyErrors.None));
        }

        public override void Dispose()
        {
            client.Dispose();
        }

        protected override void Login()
        {
            client.Connect();
        }

        protected override void Disconnect()
        {
            client.Disconnect();
        }

        protected override bool DirectoryExists(string path)
        {
            return client.DirectoryExists(path);
        }

        protected override bool MakeDirectory(string path)
        {
            // The true argument asks FluentFTP to create missing parent folders as well, so a deep
            // path is made in one call.
            return client.CreateDirectory(path, true);
        }

        protected override void Upload(string localPath, string remotePath)
        {
            // Existing remote files are overwritten, and true lets FluentFTP create the remote
            // folder first.
            FtpStatus status = client.UploadFile(localPath, remotePath, FtpRemoteExists.Overwrite, true);
            // Any status other than Success, such as a skipped or failed upload, becomes an
            // IOException carrying the remote path, which passes through Transfer to the caller.
            if (status != FtpStatus.Success)
                throw new System.IO.IOException(remotePath);
        }

        private static FluentFTP.FtpClient CreateClient(FtpProxySettings proxy, string host, int port)
        {
            // A missing proxy setting or a proxy type of None means a direct connection.
            if (proxy == null || proxy.Type == ProxyType.None)
                return new FluentFTP.FtpClient(host, port);
            // Credentials are sent to the proxy only when a user name is given; an empty name
            // means no proxy credentials.
            var profile = new FtpProxyProfile
            {
                ProxyHost = proxy.Host,
                ProxyPort = proxy.Port,
                ProxyCredentials = string.IsNullOrEmpty(proxy.UserName) ? null : new System.Net.NetworkCredential(proxy.UserName, proxy.Password),
                FtpHost = host,
                FtpPort = port
            };
            switch (proxy.Type)
            {
                case ProxyType.Http:
                    return new FtpClientHttp11Proxy(profile);
                case ProxyType.Socks4:
                    return new FtpClientSocks4Proxy(profile);
                // Socks5 and any other type that is not None or matched above lands here.
                default:
                    return new FtpClientSocks5Proxy(profile);
            }
        }
    }
}
