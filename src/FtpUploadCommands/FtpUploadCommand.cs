/*
 * Command that opens the FTP upload profile editor for one camera. CanExecute blocks it while a
 * modal dialog is shown, unless an FTP test form is open. Execute brings the main form forward and
 * returns early if an FTP test form is already open. Otherwise it finds the camera by id, resolves
 * its FTP profile id through the profile manager and opens that profile for editing under the
 * given owner. It does nothing when no camera matches or the camera has no profile id.
 */
using System.Linq;
using AppEventLog;
using CommandArguments;
using FileUploader;
using FtpForms;
using Helpers;
using Resources2;

namespace FtpUploadCommands
{
    internal sealed class FtpUploadCommand : ICommand
    {
        /// <summary>
        /// While a modal dialog is shown, the command is enabled only if an FTP test form is open.
        /// </summary>
        public bool CanExecute(CommandArgs e)
        {
            return !DialogHelper.GetIsModalDialogShown() || DialogHelper.FindOpenFormOfType(typeof(FtpTestForm)) != null;
        }

        public void Execute(CommandArgs e)
        {
            // Null arguments throw. Non-null arguments must be CameraCommandArgs, or the cast
            // below throws InvalidCastException.
            if (e == null)
            {
                throw new System.ArgumentNullException(StringLookup.GetString(1696));
            }

            CameraCommandArgs parameters = (CameraCommandArgs) e;
            DialogHelper.ActivateMainForm();
            // An FTP test form that is already open ends the command after the main form has been
            // activated.
            System.Windows.Forms.Form existingFtpTestForm = DialogHelper.FindOpenFormOfType(typeof(FtpTestForm));
            if (existingFtpTestForm != null)
            {
                return;
            }

            IFtpUploadProfile ftpProfile = GetFtpProfileForCamera(parameters.GetCameraId());
            if (ftpProfile != null)
            {
                DialogHelper.EditFtpUploadProfile(parameters.GetOwner(), ftpProfile);
            }
        }

        private static IFtpUploadProfile GetFtpProfileForCamera(int cameraId)
        {
            // Filters cameras by settings Id, drops those with an empty profile id, looks up the
            // profile and casts it. FirstOrDefault yields null when nothing matches, and Execute
            // then opens no editor.
            return Application.CameraManager.Cameras
                .Where(r => ((Cameras.Settings.Ex.CameraSettingsDecor)r.Settings).Id == cameraId)
                .Where(HasFtpProfile)
                .Select(GetFtpProfile)
                .Select(AsFtpProfile)
                .FirstOrDefault();
        }

        private static bool HasFtpProfile(Cameras.ICamera camera)
        {
            return !string.IsNullOrEmpty(camera.Settings.FtpUploadSettings.FtpProfileId);
        }

        private static IUploadProfile GetFtpProfile(Cameras.ICamera camera)
        {
            return SecurityMonitorPro.FtpProfileManager.Instance.GetProfile(camera.Settings.FtpUploadSettings.FtpProfileId);
        }

        private static IFtpUploadProfile AsFtpProfile(IUploadProfile profile)
        {
            // A hard cast: a profile that is not an IFtpUploadProfile throws InvalidCastException,
            // while null passes through as null.
            return (IFtpUploadProfile)profile;
        }
    }
}
