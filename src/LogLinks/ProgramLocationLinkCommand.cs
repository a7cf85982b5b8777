/*
 * Handles the link of a failed program launch. It finds the camera named in the link's arguments
 * and clones its settings. The launch-program settings dialog then edits the clone, and the camera
 * manager stores it only when the dialog reports a confirmed edit.
 */
namespace LogLinks
{
    using System;
    using System.Linq;
    using AppEventLog;
    using App.Commands.CameraCommandArgsWithWindow;
    using Application;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using Helpers;
    using SecurityMonitorPro;

    /// <summary>
    /// The link of a failed program launch: edits a clone of the camera's launch-program settings
    /// and stores it only when the dialog is confirmed.
    /// </summary>
    internal sealed class ProgramLocationLinkCommand : ICommand
    {
        /// <summary>
        /// The link also works while the launch-program settings form is the open modal dialog;
        /// Execute then only brings the main window forward and opens no second form.
        /// </summary>
        public bool CanExecute(CommandArgs e) => !DialogHelper.GetIsModalDialogShown() || DialogHelper.FindOpenFormOfType(typeof(LaunchProgramSettingsForm)) != null;

        public void Execute(CommandArgs e)
        {
            var cmdArgs = (CameraCommandArgsWithWindow2)e ?? throw new ArgumentNullException(nameof(e));

            // Editing a clone leaves the camera's live settings unchanged when the dialog is
            // cancelled.
            var setting = (from camera in CameraManager.Cameras
                           where ((CameraSettingsDecor)camera.Settings).Id == cmdArgs.CameraId
                           select (ICameraSettings)camera.Settings.Clone()).FirstOrDefault();

            if (setting == null) return;

            DialogHelper.ActivateMainForm();

            if (DialogHelper.FindOpenFormOfType(typeof(LaunchProgramSettingsForm)) == null
                && DialogHelper.EditLaunchProgramSettings(cmdArgs.ParentWindow, setting.LaunchProgramSettings))
                CameraManager.GetInstance().UpdateCamera(setting);
        }
    }
}
