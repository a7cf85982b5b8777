/*
 * Builds a small unlock dialog with a masked password box and OK/Cancel buttons, and compares the
 * typed text exactly, case included, with the password it was given.
 */
namespace AuthenticationManager
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>
    /// Asks for the program's lock password; OK is accepted only for the right password.
    /// </summary>
    internal class AuthenticationDialog : PlainDialog
    {
        private readonly string password;

        private readonly TextBox passwordBox = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };

        public AuthenticationDialog(string password)
            : base("Unlock", 320, 110)
        {
            // A null password is treated as empty, so an empty box then matches.
            this.password = password ?? string.Empty;
            var body = AddBody(new Panel { Padding = new Padding(12) });
            body.Controls.Add(passwordBox);
            body.Controls.Add(new Label { Text = "Enter the password to unlock the program:", Dock = DockStyle.Top });
            AddOkCancel();
        }

        protected override string ValidateInput()
        {
            if (passwordBox.Text == password)
            {
                return null;
            }

            // Selecting the wrong text lets the user type over it at once.
            passwordBox.SelectAll();
            return "The password is not correct.";
        }
    }
}
