namespace MonitoringEvents
{
    using System;

    /// <summary>Data of an e-mail notification about to be sent.</summary>
    public class StartingEmailNotificationEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public StartingEmailNotificationEventArgs(Cameras.EmailType emailType)
        {
            EmailType = emailType;
        }

        /// <summary>Gets the kind of e-mail.</summary>
        public Cameras.EmailType EmailType { get; }
    }
}
