namespace FileUploader
{
    using SettingsContract;
    using Uploads;

    /// <summary>An FTP upload profile as the profile dialogs edit it and the settings store keeps it.</summary>
    public sealed class FtpUploadProfile : SettingsBase, IFtpUploadProfile
    {
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public string ProfileName { get; set; }

        public string Host { get; set; }

        public int Port { get; set; } = 21;

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsAnonymousLogin { get; set; }

        public TransferProtocol Protocol { get; set; }

        public FtpConnectionMode Mode { get; set; }

        public FtpSslMode SslMode { get; set; }

        public ProxySetting ProxySetting { get; set; }
    }
}
