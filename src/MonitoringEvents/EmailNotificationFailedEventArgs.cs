namespace MonitoringEvents
{
    using System;

    /// <summary>Data of a failed e-mail notification.</summary>
    public class EmailNotificationFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public EmailNotificationFailedEventArgs(Cameras.EmailType emailType, EmailFailureReason failureReason)
        {
            EmailType = emailType;
            FailureReason = failureReason;
        }

        /// <summary>Gets the kind of e-mail.</summary>
        public Cameras.EmailType EmailType { get; }

        /// <summary>Gets why it failed.</summary>
        public EmailFailureReason FailureReason { get; }
    }
}
