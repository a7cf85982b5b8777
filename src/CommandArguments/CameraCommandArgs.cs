namespace CommandArguments
{
    using System.Windows.Forms;
    using AppEventLog;

    /// <summary>
    /// Arguments naming a camera and the window that owns the dialog a command opens.
    /// </summary>
    internal class CameraCommandArgs : CommandArgs
    {
        private readonly IWin32Window owner;
        private readonly int cameraId;

        public CameraCommandArgs(IWin32Window owner, int cameraId)
        {
            this.owner = owner;
            this.cameraId = cameraId;
        }

        public int GetCameraId() => cameraId;

        public IWin32Window GetOwner() => owner;
    }
}
