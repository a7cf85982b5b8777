namespace Cameras
{
    using System;

    /// <summary>Data of a stopped e-mail notification action.</summary>
    public class EmailNotificationStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public EmailNotificationStoppedEventArgs(EmailType emailType)
        {
            EmailType = emailType;
        }

        /// <summary>Gets the kind of e-mail.</summary>
        public EmailType EmailType { get; }
    }
}
