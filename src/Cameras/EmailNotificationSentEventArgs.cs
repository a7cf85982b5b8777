namespace Cameras
{
    using System;

    /// <summary>Data of a sent e-mail notification.</summary>
    public class EmailNotificationSentEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public EmailNotificationSentEventArgs(EmailType emailType)
        {
            EmailType = emailType;
        }

        /// <summary>Gets the kind of e-mail.</summary>
        public EmailType EmailType { get; }
    }
}
