/*
 * Opens the audio alarm settings dialog for one camera. It edits a clone of that camera's settings
 * and hands the clone to the camera manager only when the dialog call returns true. It first
 * restores a minimized main form and edits nothing if no camera has the id or an audio settings
 * form is already open.
 */
namespace AudioAlarmCommands
{
	using System;
	using System.Linq;
	using AppEventLog;
	using Application;
	using Cameras.Settings;
	using Cameras.Settings.Ex;
	using Helpers;
	using System.Windows.Forms;

	sealed class BrowseAudioLocationCommand : ICommand
	{
		/// <summary>
		/// While a modal dialog is shown, the command stays available only if an audio settings form is
		/// already open.
		/// </summary>
		public bool CanExecute( CommandArgs e ) => !DialogHelper.GetIsModalDialogShown() || DialogHelper.FindOpenFormOfType(typeof(AudioAlarmSettingsForm)) != null;

		public void Execute(CommandArgs e)
		{
			var cmdArgs = (BrowseAudioLocationCommandArgs)e ?? throw new ArgumentNullException(nameof(e));

			var setting = (from camera in CameraManager.Cameras
						   where ((CameraSettingsDecor)camera.Settings).Id == cmdArgs.CameraId
						   select (ICameraSettings)camera.Settings.Clone()).FirstOrDefault();

			if (setting == null) return;

			DialogHelper.RestoreMainFormIfMinimized();

			var form = DialogHelper.FindOpenFormOfType(typeof(AudioAlarmSettingsForm));
			if ((form == null) && DialogHelper.EditAudioAlarmSettings(cmdArgs.ParentWindow, setting.AudioAlarmSettings))
				CameraManager.GetInstance().UpdateCamera(setting);
		}
	}
}
