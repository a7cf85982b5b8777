namespace AuthenticationManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Covers a form while the program is locked. Its Unlock button (or Enter) asks the
    /// <see cref="Authenticator"/>, which unlocks the program when the user proves who they are.
    /// </summary>
    public class LockPanel : UserControl
    {
        public LockPanel()
        {
            BackColor = Color.Black;
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            var unlockButton = new Button { Text = "Unlock...", AutoSize = true, BackColor = SystemColors.Control };
            unlockButton.Click += (s, e) => Authenticator?.Authenticate();
            var label = new Label { Text = "The program is locked.", ForeColor = Color.White, AutoSize = true };
            Controls.Add(label);
            Controls.Add(unlockButton);
            Resize += (s, e) =>
            {
                label.Location = new Point((Width - label.Width) / 2, (Height / 2) - label.Height - 8);
                unlockButton.Location = new Point((Width - unlockButton.Width) / 2, Height / 2);
            };
        }

        /// <summary>Raised when the program is unlocked.</summary>
        public static event EventHandler Unlocked;

        public static bool IsAppLocked { get; private set; }

        /// <summary>Who decides whether the user may unlock the program.</summary>
        public static IAuthenticator Authenticator { get; set; }

        public static void LockApplication()
        {
            IsAppLocked = true;
        }

        public void UnlockApp()
        {
            IsAppLocked = false;
            Unlocked?.Invoke(this, EventArgs.Empty);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                Authenticator?.Authenticate();
            }

            // While locked no key reaches the controls underneath.
            return true;
        }
    }
}
