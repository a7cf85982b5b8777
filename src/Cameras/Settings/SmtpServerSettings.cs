namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// The SMTP server e-mail alerts are sent through.
    /// </summary>
    public class SmtpServerSettings : SettingsBase
    {
        public string Host { get; set; } = string.Empty;

        public int Port { get; set; } = 25;

        public bool EnableSsl { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
