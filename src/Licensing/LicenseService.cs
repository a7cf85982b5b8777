namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Licensing2;
    using Settings.DBPersisters;

    /// <summary>
    /// The program's licence. A machine without a licence runs an unregistered trial counted from
    /// the first start; every registered feature stays off and the trial limits stay on. A serial
    /// key counts only once the licence server has activated it, also when read back from the
    /// licence file. When the trial period is over, the trial-ended handlers are called.
    /// </summary>
    public class LicenseService
    {
        /// <summary>Days the trial runs from the first start.</summary>
        public const int TrialDays = 30;

        private const int PrefixLength = 2;

        private static readonly LicenseService instance = new LicenseService();

        private LicenseFile licenseFile;
        private LicenseInformation information = LicenseInformation.Trial;
        private EventHandler licensedInformationChanged;
        private EventHandler trialEnded;
        private Timer trialTimer;

        public static LicenseService Instance2() => instance;

        /// <summary>
        /// Reads the licence file (recording the first start when there is none) and confirms a
        /// stored serial key with the licence server. Returns false when the file cannot be used.
        /// </summary>
        public bool Load(LicenseFile file)
        {
            if (!file.Load())
            {
                return false;
            }

            licenseFile = file;
            information = LicenseInformation.Trial;
            if (file.SerialKey != null)
            {
                short cameras = LicenseServer.Activate(file.SerialKey, file.UserName, out _);
                if (cameras > 0)
                {
                    information = new LicenseInformation(cameras, file.UserName, new[] { file.SerialKey });
                }
            }

            return true;
        }

        public bool IsRegistered() => information.NumberOfActivatedCameras > 0;

        public bool IsLicensed() => IsRegistered();

        public bool j2WF8JyXtP() => IsRegistered();

        public bool IsActivated() => IsRegistered();

        public bool IsSerialActivated() => IsRegistered();

        public bool LicenseValid() => IsRegistered();

        /// <summary>True when the full feature set is licensed; false means the trial limits apply.</summary>
        public bool IsFeatureEnabled() => IsRegistered();

        public LicenseInformation GetLicense() => information;

        public LicenseInformation pCBFEDZRtq() => information;

        public LicenseInformation GetLicenseInfo() => information;

        public LicenseInformation GetLicenseInformation() => information;

        public LicenseInformation GetLicensedInformation() => information;

        public LicenseInformation GetProductSerialNumberValidator() => information;

        /// <summary>Length of the serial key prefix that gives its camera count.</summary>
        public int GetPrefixLength() => PrefixLength;

        /// <summary>The number of cameras a serial key prefix stands for; 0 when it is not a number.</summary>
        public static int GetCameraCountFromPrefix(string serialPrefix) =>
            int.TryParse(serialPrefix, out int count) && count > 0 ? count : 0;

        /// <summary>
        /// True when the program is not registered and the trial period is over, or the clock
        /// shows a time before the first start.
        /// </summary>
        public bool IsTrialExpired()
        {
            if (licenseFile == null || IsRegistered())
            {
                return false;
            }

            // A new licence file gives no new trial while the program's database is older.
            DateTime now = DateTime.UtcNow;
            DateTime firstStart = ApplicationDatabaseManager.GetCreationTime() is DateTime made && made < licenseFile.FirstStart ? made : licenseFile.FirstStart;
            return now < licenseFile.FirstStart || now >= firstStart.AddDays(TrialDays);
        }

        public void AddValidLicenseFoundHandler(EventHandler handler) => licensedInformationChanged += handler;

        public void RemoveLicensedInformationChanged(EventHandler handler) => licensedInformationChanged -= handler;

        /// <summary>
        /// Adds a trial-ended handler; from then on the trial is checked right after start-up and
        /// then every minute.
        /// </summary>
        public void AddTrialEndedHandler(EventHandler handler)
        {
            trialEnded += handler;
            if (trialTimer == null)
            {
                trialTimer = new Timer { Interval = 1000 };
                trialTimer.Tick += (sender, e) =>
                {
                    trialTimer.Interval = 60 * 1000;
                    CheckTrial();
                };
                trialTimer.Start();
            }
        }

        public void RemoveProductActivationChanged(EventHandler handler) => trialEnded -= handler;

        /// <summary>
        /// Calls the trial-ended handlers when the trial has expired, at every check for as long as
        /// it stays expired. A window under a modal dialog does not close, so open dialogs are
        /// closed first and the handlers are called at the next check, a second later.
        /// </summary>
        public void CheckTrial()
        {
            if (!IsTrialExpired())
            {
                return;
            }

            List<Form> dialogs = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList();
            if (dialogs.Count == 0)
            {
                trialEnded?.Invoke(this, EventArgs.Empty);
                return;
            }

            dialogs.ForEach(dialog => dialog.Close());
            if (trialTimer != null)
            {
                trialTimer.Interval = 1000;
            }
        }

        /// <summary>
        /// Has the licence server activate a serial key for a user. On success the key is kept in
        /// the licence file and the valid-licence handlers are called; otherwise the reason is given.
        /// </summary>
        public bool Activate(string serialKey, string userName, out string refusal)
        {
            serialKey = serialKey?.Trim() ?? string.Empty;
            if (serialKey.Length <= PrefixLength || GetCameraCountFromPrefix(serialKey.Substring(0, PrefixLength)) == 0)
            {
                refusal = "The serial key is not valid.";
                return false;
            }

            short cameras = LicenseServer.Activate(serialKey, userName, out refusal);
            if (cameras <= 0)
            {
                return false;
            }

            information = new LicenseInformation(cameras, userName, new[] { serialKey });
            if (licenseFile != null)
            {
                licenseFile.SerialKey = serialKey;
                licenseFile.UserName = userName;
                licenseFile.Save();
            }

            licensedInformationChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Activates the serial key already in the licence file, or asks for one when there is
        /// none. Returns whether the program is registered afterwards.
        /// </summary>
        public bool ActivateLicense(IWin32Window owner)
        {
            if (licenseFile?.SerialKey == null)
            {
                ShowLicenseEntryDialog(owner);
            }
            else if (!Activate(licenseFile.SerialKey, licenseFile.UserName, out string refusal))
            {
                MessageBox.Show(owner, refusal, "Activation failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return IsRegistered();
        }

        /// <summary>Asks for a user name and serial key and activates them.</summary>
        public void ShowLicenseEntryDialog(IWin32Window owner)
        {
            using (var form = new Form { Text = "Enter serial key", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(360, 130), StartPosition = FormStartPosition.CenterParent })
            {
                var userName = new TextBox { Location = new Point(100, 15), Width = 245 };
                var serialKey = new TextBox { Location = new Point(100, 50), Width = 245 };
                var ok = new Button { Text = "Activate", DialogResult = DialogResult.OK, Location = new Point(190, 90) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(270, 90) };
                form.Controls.AddRange(new Control[]
                {
                    new Label { Text = "User name:", Location = new Point(12, 18), AutoSize = true }, userName,
                    new Label { Text = "Serial key:", Location = new Point(12, 53), AutoSize = true }, serialKey, ok, cancel
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(owner) != DialogResult.OK)
                {
                    return;
                }

                if (Activate(serialKey.Text, userName.Text, out string refusal))
                {
                    MessageBox.Show(owner, "The licence was activated.", form.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(owner, refusal, "Activation failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
