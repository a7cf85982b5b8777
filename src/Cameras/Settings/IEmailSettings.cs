namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// E-mail alert options: the server and the message.
    /// </summary>
    public interface IEmailSettings : ICloneable
    {
        /// <summary>Null until an SMTP server is set up.</summary>
        SmtpServerSettings SmtpServerSettings { get; set; }

        string From { get; set; }

        string To { get; set; }

        string Subject { get; set; }

        bool AttachMedia { get; set; }
    }
}
