/*
 * Edits a camera's upload settings, adding a drop-down of the stored upload profiles from
 * FtpProfileManager. The list is filled with the camera's current profile chosen, and refilled
 * after the profile dialog. When the dialog is accepted, the chosen profile's guid is written into
 * the edited copy.
 */
namespace SecurityMonitorPro
{
    using System.Linq;
    using System.Windows.Forms;
    using Cameras.Settings;
    using FileUploader;

    /// <summary>Edits a copy of a camera's upload settings: the upload profile to use and what is uploaded how.</summary>
    public class FtpUploadSettingsForm : SettingsDialog<IFtpUploadSettings>
    {
        /// <summary>
        /// DisplayMember shows each profile's ProfileName, while the items themselves stay profile
        /// objects.
        /// </summary>
        private readonly ComboBox profiles = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "ProfileName" };

        public FtpUploadSettingsForm(ICameraSettings settings)
            : base("Upload - " + settings.DisplayName, settings.FtpUploadSettings, "FtpFolderPath", "UploadAction", "AfterUploadDeleteLocalFiles",
                  "ResizeImage", "NewImageSize", "IsRenamePhotoFileOptionSelected", "RenamePhotoFileOption", "FileName", "MaxSequenceNumber")
        {
            FillProfiles(Copy.FtpProfileId);
            Controls.Add(profiles);
            // DialogResult.None keeps this dialog open while the profile setup runs.
            AddButton("Profiles...", DialogResult.None, (s, e) =>
            {
                Helpers.DialogHelper.ConfirmFtpSetup(this);
                // Refills the list after profiles may have changed and keeps the current choice by
                // guid. If that profile is gone, nothing is chosen.
                FillProfiles((profiles.SelectedItem as IUploadProfile)?.Guid);
            });
        }

        public IFtpUploadSettings GetFtpUploadSettings() => Edited;

        protected override string ValidateInput()
        {
            // A profile is required only when something is uploaded.
            if (Copy.UploadAction != UploadAction.None && profiles.SelectedItem == null)
            {
                return "Choose the upload profile to use.";
            }

            if (Copy.ResizeImage && (Copy.NewImageSize.Width <= 0 || Copy.NewImageSize.Height <= 0))
            {
                return "The new picture size must be positive.";
            }

            // The file name and sequence limit matter only when renaming is on.
            if (Copy.IsRenamePhotoFileOptionSelected && !IsValidFileName(Copy.FileName))
            {
                return "Enter a file name without the characters file names cannot hold.";
            }

            return Copy.IsRenamePhotoFileOptionSelected && Copy.MaxSequenceNumber <= 0 ? "The highest sequence number must be positive." : null;
        }

        /// <summary>Lists the stored profiles with the one of this Guid chosen.</summary>
        private void FillProfiles(string chosenGuid)
        {
            profiles.Items.Clear();
            profiles.Items.AddRange(FtpProfileManager.Instance.FtpUploadProfiles.Cast<object>().ToArray());
            // Plain string equality, so a null guid, an unknown guid or one in different case
            // leaves nothing selected.
            profiles.SelectedItem = profiles.Items.Cast<IUploadProfile>().FirstOrDefault(p => p.Guid == chosenGuid);
        }

        protected override void OnAccepted()
        {
            // With no profile chosen, the copy gets an empty string rather than null.
            Copy.FtpProfileId = (profiles.SelectedItem as IUploadProfile)?.Guid ?? string.Empty;
            base.OnAccepted();
        }
    }
}
