namespace Navigation
{
    using AppEventLog;
    using Helpers;

    /// <summary>
    /// Opens the settings of the camera a <see cref="CameraLinkTarget"/> names, at its page.
    /// </summary>
    internal sealed class SettingsLinkTarget : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is CameraLinkTarget && !DialogHelper.GetIsModalDialogShown();

        public void Execute(CommandArgs e)
        {
            var target = (CameraLinkTarget)e;
            DialogHelper.EditCameraSettings(DialogHelper.MainForm, target.CameraId, target.Mode);
        }
    }
}
