/*
 * Builds a read-only details dialog for one camera: it looks the camera up by id, gathers its
 * name, source, preview picture size, the status of each action and its folders, and lists them as
 * label and value rows. When no camera has that id the dialog still opens, with an empty list.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using Application;
    using Cameras;
    using Cameras.Settings;

    /// <summary>Shows a camera's source, folders and the state of its actions.</summary>
    public class CameraDetailsForm : PlainDialog
    {
        public CameraDetailsForm(int cameraId)
            : base("Camera details", 460, 320)
        {
            // Two unnamed columns with no header, so each row reads as a label followed by its
            // value.
            var list = AddBody(new ListView { View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None });
            list.Columns.Add(string.Empty, 150);
            list.Columns.Add(string.Empty, 280);
            // The single Close button is both accept and cancel, so Enter and Esc both close the
            // dialog.
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
            var camera = CameraManager.FindCameraById(cameraId);
            if (camera == null)
            {
                return;
            }

            var settings = camera.Settings;
            string source;
            // An IP camera shows its URL when one is set, otherwise its address and HTTP port
            // joined by a colon.
            if (settings.CaptureSettings is IIPCameraCaptureSettings ip)
            {
                source = "IP camera " + (string.IsNullOrEmpty(ip.Url) ? ip.IPAddress + ":" + ip.HttpPort : ip.Url);
            }
            else
            {
                // Any other capture settings count as USB; if they are not USB settings either,
                // the name is null and the text is just "USB camera ".
                source = "USB camera " + (settings.CaptureSettings as IUsbCameraCaptureSettings)?.VideoDeviceName;
            }

            // A camera with no preview frame yet shows "-" as its picture size.
            var frame = camera.PreviewFrame;
            string[,] rows =
            {
                { "Name", settings.DisplayName },
                { "Source", source },
                { "Picture size", frame == null ? "-" : frame.Width + " x " + frame.Height },
                { "Capture", camera.CaptureStatus.ToString() },
                { "Monitoring", camera.MonitoringStatus.ToString() },
                { "Recording", camera.RecordingStatus.ToString() },
                { "Broadcasting", camera.BroadcastingStatus + " (" + settings.BroadcastingSettings.BroadcastingIpAddress + ":" + settings.BroadcastingSettings.Port + ")" },
                { "Recording folder", settings.RecordingFolder },
            };
            // GetLength(0) is the row count (8 here), and each row becomes one two-column item.
            for (var i = 0; i < rows.GetLength(0); i++)
            {
                list.Items.Add(new ListViewItem(new[] { rows[i, 0], rows[i, 1] }));
            }
        }
    }
}
