/*
 * Holds the connection details of a network camera, with default HTTP port 80, RTSP port 554 and
 * camera number 1. It also decides whether a change of settings alters the connection.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Capture from a network camera whose frames are read from a URL.
    /// </summary>
    public class IPCameraCaptureSettings : SettingsBase, IIPCameraCaptureSettings
    {
        public string BrandName { get; set; } = string.Empty;

        public string ModelName { get; set; } = string.Empty;

        public string IPAddress { get; set; } = string.Empty;

        public int HttpPort { get; set; } = 80;

        public int RtspPort { get; set; } = 554;

        public int CameraNumber { get; set; } = 1;

        public string Url { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Authentication depends only on the user name, so a password with an empty user name
        /// still gives false.
        /// </summary>
        public bool IsAuthenticationRequired => !string.IsNullOrEmpty(UserName);

        public bool ResizePreviewToFitInWindow { get; set; } = true;

        /// <summary>
        /// Gives false for settings that are not a network camera's. The preview resize flag and
        /// the brand and model names are left out of the comparison.
        /// </summary>
        public bool CriticalSettingsEquals(ICameraCaptureSettings other) =>
            other is IIPCameraCaptureSettings ip && ip.Url == Url && ip.IPAddress == IPAddress && ip.HttpPort == HttpPort
            && ip.RtspPort == RtspPort && ip.CameraNumber == CameraNumber && ip.UserName == UserName && ip.Password == Password;
    }
}
