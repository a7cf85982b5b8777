/*
 * Sends one e-mail at a time through SmtpClient.SendAsync, building the message from the settings
 * and turning any exception into an EmailFailureReason. Send builds the message and client, claims
 * the single sending slot under syncLock and starts the send. OnSendCompleted frees the slot,
 * disposes the message and client, and raises exactly one of EmailSent, EmailFailed or
 * EmailStopped. Stop cancels through the client in the slot, so OnSendCompleted reports the e-mail
 * as stopped. A failure inside Send itself is reported at once through EmailFailed, and Send
 * returns false.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Net.Sockets;
    using Cameras;
    using Cameras.Settings;
    using MonitoringEvents;

    /// <summary>
    /// Sends a camera's e-mail alerts through the SMTP server of its e-mail settings, one at a
    /// time in the background, and reports each as sent, failed (with the reason) or stopped.
    /// </summary>
    public sealed class EmailAlertSender : IDisposable
    {
        /// <summary>
        /// Guards client and sentMessage, which Send sets together and OnSendCompleted clears; a
        /// non-null client means a send is in flight.
        /// </summary>
        private readonly object syncLock = new object();
        private SmtpClient client;
        private MailMessage sentMessage;

        public event EventHandler<EmailNotificationSentEventArgs> EmailSent;

        public event EventHandler<EmailNotificationFailedEventArgs> EmailFailed;

        public event EventHandler<EmailNotificationStoppedEventArgs> EmailStopped;

        /// <summary>True while an e-mail is being sent.</summary>
        public bool IsSending
        {
            get { lock (syncLock) return client != null; }
        }

        /// <summary>
        /// Starts sending the e-mail the settings describe, to every address of <c>To</c> (comma
        /// separated), with the file attached when the settings ask for media and a file is given.
        /// Returns false, having reported the failure, when the settings cannot make an e-mail or
        /// another one is still being sent.
        /// </summary>
        public bool Send(IEmailSettings settings, EmailType emailType, string body, string attachmentPath)
        {
            MailMessage message = null;
            try
            {
                SmtpServerSettings server = settings.SmtpServerSettings;
                // A missing server or host throws FormatException so that the catch below reports
                // it as InvalidSettings.
                if (server == null || string.IsNullOrEmpty(server.Host))
                    throw new FormatException();
                message = new MailMessage { From = new MailAddress(settings.From), Subject = settings.Subject, Body = body };
                message.To.Add(settings.To);
                if (settings.AttachMedia && !string.IsNullOrEmpty(attachmentPath))
                    message.Attachments.Add(new Attachment(attachmentPath));
                var smtpClient = new SmtpClient(server.Host, server.Port)
                {
                    EnableSsl = server.EnableSsl,
                    Credentials = string.IsNullOrEmpty(server.UserName) ? null : new NetworkCredential(server.UserName, server.Password)
                };
                // The slot is claimed only after the message and client are built; when another
                // send holds it, the InvalidOperationException is reported as InvalidSettings.
                lock (syncLock)
                {
                    if (client != null)
                        throw new InvalidOperationException();
                    client = smtpClient;
                    sentMessage = message;
                }
                smtpClient.SendCompleted += OnSendCompleted;
                // The e-mail type travels as the user state so that OnSendCompleted can name it in
                // the event it raises.
                smtpClient.SendAsync(message, emailType);
                return true;
            }
            catch (Exception error)
            {
                // The message is null when the failure came before it was built.
                message?.Dispose();
                EmailFailed?.Invoke(this, new EmailNotificationFailedEventArgs(emailType, GetFailureReason(error)));
                return false;
            }
        }

        /// <summary>Cancels the e-mail being sent; it is reported stopped.</summary>
        public void Stop()
        {
            // SendAsyncCancel ends the send with Cancelled set, which raises EmailStopped; with no
            // send in flight, client is null and nothing happens.
            lock (syncLock)
                client?.SendAsyncCancel();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Checks run in order: settings errors, access, SMTP status codes, then the
        /// inner-exception chain. For example, an SmtpException with another status that wraps a
        /// timed-out SocketException gives ConnectionTimedOut on the loop's second pass.
        /// </summary>
        private static EmailFailureReason GetFailureReason(Exception error)
        {
            if (error is FormatException || error is ArgumentException || error is InvalidOperationException)
                return EmailFailureReason.InvalidSettings;
            if (error is UnauthorizedAccessException)
                return EmailFailureReason.AccessDeniedToTempWorkingFolder;
            var smtpError = error as SmtpException;
            // 535 is the SMTP reply for failed authentication.
            if (smtpError != null && ((int)smtpError.StatusCode == 535 || smtpError.StatusCode == SmtpStatusCode.ClientNotPermitted || smtpError.StatusCode == SmtpStatusCode.MustIssueStartTlsFirst))
                return EmailFailureReason.AuthenticationFailure;
            for (Exception inner = error; inner != null; inner = inner.InnerException)
            {
                var socketError = inner as SocketException;
                // && binds before ||, so this matches either a timed-out socket error or a
                // WebException whose status is Timeout.
                if (socketError != null && socketError.SocketErrorCode == SocketError.TimedOut || (inner as WebException)?.Status == WebExceptionStatus.Timeout)
                    return EmailFailureReason.ConnectionTimedOut;
                if (inner is SocketException || inner is WebException || inner is IOException)
                    return EmailFailureReason.NetworkError;
            }
            return EmailFailureReason.NotSpecified;
        }

        private void OnSendCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            var smtpClient = (SmtpClient)sender;
            var emailType = (EmailType)e.UserState;
            // The slot is cleared before any event is raised, so a handler can call Send again
            // straight away.
            lock (syncLock)
            {
                client = null;
                sentMessage.Dispose();
            }
            smtpClient.SendCompleted -= OnSendCompleted;
            smtpClient.Dispose();
            if (e.Cancelled)
                EmailStopped?.Invoke(this, new EmailNotificationStoppedEventArgs(emailType));
            else if (e.Error != null)
                EmailFailed?.Invoke(this, new EmailNotificationFailedEventArgs(emailType, GetFailureReason(e.Error)));
            else
                EmailSent?.Invoke(this, new EmailNotificationSentEventArgs(emailType));
        }
    }
}
