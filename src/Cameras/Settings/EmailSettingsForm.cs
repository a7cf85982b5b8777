/*
 * Dialog that edits a copy of a camera's e-mail alert settings. It passes four property names to
 * the base dialog and docks a second property grid below for the SMTP server object. ValidateInput
 * checks the host, then the port, then the sender, then the recipients, and returns the first
 * message that applies, or null when all checks pass. GetEmailSettings returns the base's Edited
 * result.
 */
namespace Cameras.Settings
{
    using System;
    using System.Net.Mail;
    using SecurityMonitorPro;

    /// <summary>Edits a copy of a camera's e-mail alert settings: the SMTP server, sender, recipients and subject.</summary>
    public class EmailSettingsForm : SettingsDialog<IEmailSettings>
    {
        public EmailSettingsForm(IEmailSettings settings, MonitoringType monitoringType)
            : base(monitoringType == MonitoringType.MotionDetection ? "E-mail alert on motion" : "E-mail alert at intervals", settings,
                  "From", "To", "Subject", "AttachMedia")
        {
            // With a null server, the second grid would be empty and ValidateInput would throw
            // when it reads Host.
            if (Copy.SmtpServerSettings == null)
            {
                Copy.SmtpServerSettings = new SmtpServerSettings();
            }

            var server = new System.Windows.Forms.PropertyGrid
            {
                SelectedObject = Copy.SmtpServerSettings, ToolbarVisible = false, HelpVisible = false,
                Dock = System.Windows.Forms.DockStyle.Bottom, Height = 170,
            };
            Controls.Add(server);
            // Z-order sets docking order in WinForms, so Grid is brought to the front last and
            // docks after the server grid takes the bottom.
            server.BringToFront();
            Grid.BringToFront();
        }

        public IEmailSettings GetEmailSettings() => Edited;

        protected override string ValidateInput()
        {
            var server = Copy.SmtpServerSettings;
            if (string.IsNullOrWhiteSpace(server.Host))
            {
                return "Enter the SMTP server.";
            }

            // 1 to 65535 is the valid TCP port range.
            if (server.Port < 1 || server.Port > 65535)
            {
                return "The SMTP port must be between 1 and 65535.";
            }

            if (!IsAddressList(Copy.From, false))
            {
                return "Enter the sender's e-mail address.";
            }

            return IsAddressList(Copy.To, true) ? null : "Enter the recipients' e-mail addresses, separated by commas.";
        }

        /// <summary>
        /// True when the text parses as at least one mail address. With many false, text containing
        /// a comma fails at once. Semicolons are read as commas, so two addresses split by a
        /// semicolon parse as two.
        /// </summary>
        private static bool IsAddressList(string text, bool many)
        {
            if (string.IsNullOrWhiteSpace(text) || (!many && text.Contains(",")))
            {
                return false;
            }

            try
            {
                // Adding to MailAddressCollection throws FormatException on a malformed entry; the
                // catch below turns that into false.
                return new MailAddressCollection { text.Replace(';', ',') }.Count > 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
