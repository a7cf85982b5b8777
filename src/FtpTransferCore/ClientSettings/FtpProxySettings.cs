/*
 * Holds the proxy's kind, address, port and credentials; FtpSettingsConverter fills it from a
 * profile's proxy setting.
 */
namespace FtpTransferCore.ClientSettings
{
    using FtpTransferCore.FtpComponentContract.Enums;

    /// <summary>The proxy a client connects through.</summary>
    public sealed class FtpProxySettings
    {
        public ProxyType Type { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
