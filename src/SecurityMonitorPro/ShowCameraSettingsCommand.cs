namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using CommandArguments;

    /// <summary>
    /// The <see cref="CameraCommandArgs"/> of a link that opens one camera's settings (the FTP
    /// upload link of a failed upload).
    /// </summary>
    internal sealed class ShowCameraSettingsCommand : CameraCommandArgs
    {
        public ShowCameraSettingsCommand(IWin32Window owner, int cameraId)
            : base(owner, cameraId)
        {
        }
    }
}
