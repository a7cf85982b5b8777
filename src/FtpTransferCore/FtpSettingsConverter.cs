/*
 * Maps an upload profile's settings and enums to the transfer library's connection settings.
 * GetConnectionSettings builds the whole object, calling GetSslMode and GetProxySettings for their
 * parts. Every mapping falls back to a default for any value it does not name.
 */
namespace FtpTransferCore
{
    using FileUploader;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract.Enums;
    using Uploads;

    /// <summary>Turns a profile's settings into a client's connection settings.</summary>
    public static class FtpSettingsConverter
    {
        /// <summary>
        /// Only Explicit and Implicit carry over; any other value becomes None.
        /// </summary>
        public static SslMode GetSslMode(FtpSslMode sslMode)
        {
            switch (sslMode)
            {
                case FtpSslMode.Explicit:
                    return SslMode.Explicit;
                case FtpSslMode.Implicit:
                    return SslMode.Implicit;
                default:
                    return SslMode.None;
            }
        }

        /// <summary>Null (a direct connection) when the profile uses no proxy.</summary>
        public static FtpProxySettings GetProxySettings(ProxySetting proxySetting)
        {
            // A missing setting and the None kind both give a direct connection.
            if (proxySetting == null || proxySetting.Kind == ProxyKind.None)
                return null;
            // Http and Socks4 map by name; any other kind, such as Socks5, becomes Socks5.
            return new FtpProxySettings
            {
                Type = proxySetting.Kind == ProxyKind.Http ? ProxyType.Http : proxySetting.Kind == ProxyKind.Socks4 ? ProxyType.Socks4 : ProxyType.Socks5,
                Host = proxySetting.Host,
                Port = proxySetting.Port,
                UserName = proxySetting.UserName,
                Password = proxySetting.Password
            };
        }

        /// <summary>All of a profile's connection settings.</summary>
        public static FtpConnectionSettings GetConnectionSettings(IFtpUploadProfile profile)
        {
            // User name and password are passed even for anonymous login; UseAnonymousCredential
            // decides which one is used. Only Active gives active mode, and any protocol other
            // than Sftp or Ftps becomes plain Ftp.
            return new FtpConnectionSettings(profile.Host, profile.Port, profile.UserName, profile.Password)
            {
                UseAnonymousCredential = profile.IsAnonymousLogin,
                SslMode = GetSslMode(profile.SslMode),
                Mode = profile.Mode == FtpConnectionMode.Active ? FtpMode.Active : FtpMode.Passive,
                Protocol = profile.Protocol == FileUploader.TransferProtocol.Sftp ? FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Sftp
                    : profile.Protocol == FileUploader.TransferProtocol.Ftps ? FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Ftps
                    : FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Ftp,
                ProxySetting = GetProxySettings(profile.ProxySetting)
            };
        }
    }
}
