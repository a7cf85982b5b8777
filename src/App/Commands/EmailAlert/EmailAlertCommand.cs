/*
 * Opens the e-mail alert settings dialog for one camera and stores the edited settings through the
 * camera manager only when that dialog call returns true. Nothing is edited if no camera matches
 * the id or an e-mail settings form is already open.
 */
namespace App.Commands.EmailAlert
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using AppEventLog;
	using Application;
	using App.Commands.CameraCommandArgs;
	using Cameras.Settings;
	using Cameras.Settings.Ex;
	using Helpers;

	sealed class EmailAlertCommand : ICommand
	{
		public bool CanExecute(CommandArgs e) => !DialogHelper.GetIsModalDialogShown() || DialogHelper.FindOpenFormOfType(typeof(EmailSettingsForm)) != null;

		public void Execute(CommandArgs e)
		{
			var cmdArgs = (CameraCommandArgs2)e ?? throw new ArgumentNullException(nameof(e));

			// The dialog edits a clone, so the live settings change only through UpdateCamera.
			var setting = (from camera in CameraManager.Cameras
						   where ((CameraSettingsDecor)camera.Settings).Id == cmdArgs.CameraId
						   select (ICameraSettings)camera.Settings.Clone()).FirstOrDefault();

			if (setting == null) return;

			DialogHelper.ActivateMainForm();

			var form = DialogHelper.FindOpenFormOfType(typeof(EmailSettingsForm));
			if ((form == null) && DialogHelper.EditEmailSettings(cmdArgs.ParentWindow, setting.EmailSettings, setting.MonitoringSettings.MonitoringType))
				CameraManager.GetInstance().UpdateCamera(setting);
		}
	}
}
