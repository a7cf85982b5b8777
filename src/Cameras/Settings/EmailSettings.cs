/*
 * Stored e-mail alert options; the text fields start empty and media attachment is on.
 * SmtpServerSettings starts null, and EmailSettingsForm fills it on its copy.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// E-mail alert options.
    /// </summary>
    public class EmailSettings : SettingsBase, IEmailSettings
    {
        public SmtpServerSettings SmtpServerSettings { get; set; }

        public string From { get; set; } = string.Empty;

        public string To { get; set; } = string.Empty;

        public string Subject { get; set; } = string.Empty;

        public bool AttachMedia { get; set; } = true;
    }
}
