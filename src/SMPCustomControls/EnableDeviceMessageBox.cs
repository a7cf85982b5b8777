namespace SMPCustomControls
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>Tells that a camera or microphone is disabled in the system and must be enabled.</summary>
    public class EnableDeviceMessageBox : PlainDialog
    {
        public EnableDeviceMessageBox(DeviceType deviceType)
            : base("Device disabled", 420, 170)
        {
            var device = deviceType == DeviceType.Camera ? "camera" : "microphone";
            AddMessage("The " + device + " is disabled in the system's device settings. Enable it there, then try again.", MessageBoxIcon.Warning);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
