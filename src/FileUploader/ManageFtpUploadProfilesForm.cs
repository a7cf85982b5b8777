/*
 * Lets the user edit the FTP upload profiles on copies and writes them back to the shared profile
 * manager only when the dialog is accepted. The list box holds the copies and the property grid
 * edits whichever one is selected. Before acceptance, ValidateInput checks each copy and selects
 * the first faulty one so the grid shows it. OnAccepted then matches profiles by Guid: it removes
 * those gone from the list, adds new ones and updates the rest. Test and Proxy act on the selected
 * copy only.
 */
namespace FileUploader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DSUtilities.Net;
    using SecurityMonitorPro;

    /// <summary>
    /// Adds, edits, tests and removes copies of the upload profiles, and stores them in the profile
    /// manager on OK, once every profile is complete and at least one exists.
    /// </summary>
    public class ManageFtpUploadProfilesForm : PlainDialog
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Left, Width = 160, DisplayMember = "ProfileName" };

        private readonly PropertyGrid grid = new PropertyGrid { ToolbarVisible = false, HelpVisible = false };

        public ManageFtpUploadProfilesForm()
            : this(null)
        {
        }

        /// <summary>Opens the list with the given profile selected.</summary>
        public ManageFtpUploadProfilesForm(IFtpUploadProfile profile)
            : base("Upload profiles", 720, 380)
        {
            AddBody(grid);
            Controls.Add(list);
            // Only FtpUploadProfile instances are listed, each as a copy, so grid edits leave the
            // manager's own objects alone until OnAccepted runs.
            foreach (var original in FtpProfileManager.Instance.FtpUploadProfiles.OfType<FtpUploadProfile>())
            {
                var copy = new FtpUploadProfile();
                CopyValues(original, copy);
                list.Items.Add(copy);
            }

            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = list.SelectedItem;
            // Writing the item back into its own slot makes the list box redraw its text, so a
            // renamed profile shows its new name at once.
            grid.PropertyValueChanged += (s, e) => list.Items[list.SelectedIndex] = list.SelectedItem;
            AddOkCancel();
            AddButton("Test...", DialogResult.None, (s, e) => TestProfile());
            AddButton("Proxy...", DialogResult.None, (s, e) => EditProxy());
            AddButton("Remove", DialogResult.None, (s, e) => list.Items.Remove(list.SelectedItem));
            // A new profile starts with an empty Host and is selected right away, so the grid
            // opens it for editing; Validation then asks for the address.
            AddButton("Add", DialogResult.None, (s, e) => list.SelectedIndex = list.Items.Add(new FtpUploadProfile { ProfileName = "New profile", Host = string.Empty }));
            // Selects the copy whose Guid matches the given profile; with a null profile or no
            // match it falls back to the first copy, and with no copies nothing is selected.
            list.SelectedItem = Profiles.FirstOrDefault(p => p.Guid == profile?.Guid) ?? Profiles.FirstOrDefault();
        }

        /// <summary>The profiles as edited.</summary>
        public IEnumerable<FtpUploadProfile> Profiles => list.Items.Cast<FtpUploadProfile>();

        /// <summary>
        /// Returns the message for the first failed check, or null when every profile passes. An
        /// empty list fails before any profile is checked.
        /// </summary>
        protected override string ValidateInput()
        {
            if (!Profiles.Any())
            {
                return "Add at least one upload profile.";
            }

            foreach (var profile in Profiles)
            {
                // Selecting each profile in turn leaves the failing one shown in the grid; when
                // all pass, the last profile stays selected.
                list.SelectedItem = profile;
                if (string.IsNullOrWhiteSpace(profile.ProfileName))
                {
                    return "Enter the profile's name.";
                }

                // Case-insensitive, and the count includes the profile itself, so "Office" and
                // "office" give 2 and fail, while a unique name gives 1.
                if (Profiles.Count(p => string.Equals(p.ProfileName, profile.ProfileName, StringComparison.OrdinalIgnoreCase)) > 1)
                {
                    return "Another profile has this name.";
                }

                if (string.IsNullOrWhiteSpace(profile.Host))
                {
                    return "Enter the server's address.";
                }

                if (profile.Port < 1 || profile.Port > 65535)
                {
                    return "The port must be between 1 and 65535.";
                }

                // With anonymous login the user name may be empty.
                if (!profile.IsAnonymousLogin && string.IsNullOrWhiteSpace(profile.UserName))
                {
                    return "Enter the user name, or choose anonymous login.";
                }
            }

            return null;
        }

        protected override void OnAccepted()
        {
            var manager = FtpProfileManager.Instance;
            // The profiles to drop are gathered into a list before any removal, so the loop never
            // reads the manager's collection while it changes.
            foreach (var gone in manager.FtpUploadProfiles.Where(p => Profiles.All(q => q.Guid != p.Guid)).ToList())
            {
                manager.RemoveProfile(gone.Guid);
            }

            foreach (var profile in Profiles)
            {
                // A Guid unknown to the manager marks a profile added in this dialog.
                if (manager.GetProfile(profile.Guid) == null)
                {
                    manager.AddProfile(profile);
                }
                else
                {
                    manager.UpdateProfile(profile);
                }
            }
        }

        private void TestProfile()
        {
            // With nothing selected, Test does nothing.
            if (list.SelectedItem is FtpUploadProfile profile)
            {
                using (var form = new FtpForms.FtpTestForm(profile))
                {
                    form.ShowDialog(this);
                }
            }
        }

        private void EditProxy()
        {
            if (list.SelectedItem is FtpUploadProfile profile)
            {
                using (var form = new ProxySetupForm(profile.ProxySetting))
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        // The proxy is replaced only when the proxy dialog returns OK.
                        profile.ProxySetting = form.GetProxySettings();
                    }
                }
            }
        }
    }
}
