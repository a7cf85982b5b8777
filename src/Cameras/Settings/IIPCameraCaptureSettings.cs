namespace Cameras.Settings
{
    /// <summary>
    /// Capture from a network camera: each frame is read from its URL.
    /// </summary>
    public interface IIPCameraCaptureSettings : ICameraCaptureSettings
    {
        string BrandName { get; set; }

        string ModelName { get; set; }

        string IPAddress { get; set; }

        int HttpPort { get; set; }

        int RtspPort { get; set; }

        int CameraNumber { get; set; }

        /// <summary>Full URL a frame (JPEG or PNG) is fetched from.</summary>
        string Url { get; set; }

        string UserName { get; set; }

        string Password { get; set; }

        bool IsAuthenticationRequired { get; }
    }
}
