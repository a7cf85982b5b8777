namespace AudioAlarmCommands
{
    using System.Windows.Forms;
    using AppEventLog;

    /// <summary>
    /// Arguments of <see cref="BrowseAudioLocationCommand"/>: the camera and the owner window of
    /// the audio alarm dialog.
    /// </summary>
    internal sealed class BrowseAudioLocationCommandArgs : CommandArgs
    {
        public BrowseAudioLocationCommandArgs(IWin32Window parentWindow, int cameraId)
        {
            ParentWindow = parentWindow;
            CameraId = cameraId;
        }

        public int CameraId { get; }

        public IWin32Window ParentWindow { get; }
    }
}
