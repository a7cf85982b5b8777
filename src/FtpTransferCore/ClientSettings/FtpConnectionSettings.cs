namespace FtpTransferCore.ClientSettings
{
    using FtpTransferCore.FtpComponentContract.Enums;

    /// <summary>Where and how a client connects.</summary>
    public sealed class FtpConnectionSettings
    {
        public FtpConnectionSettings(string host, int port, string userName, string password)
        {
            Host = host;
            Port = port;
            UserName = userName;
            Password = password;
        }

        public string Host { get; }

        public int Port { get; }

        public string UserName { get; }

        public string Password { get; }

        /// <summary>Log in as "anonymous" instead of with the user name and password.</summary>
        public bool UseAnonymousCredential { get; set; }

        public SslMode SslMode { get; set; }

        public FtpMode Mode { get; set; }

        public TransferProtocol Protocol { get; set; }

        /// <summary>Null for a direct connection.</summary>
        public FtpProxySettings ProxySetting { get; set; }
    }
}
