// Stand-in for the camera driver's property pages: a USB camera has no driver page here; an IP
// camera's web page is handed to the system browser.
namespace Cameras
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using Cameras.Settings;

    /// <summary>Shows a camera's own settings pages.</summary>
    public static class CameraPropertyProvider
    {
        /// <summary>Shows the driver's property page of a USB camera (none exists here).</summary>
        public static void DisplayCameraProperties(IntPtr ownerHandle, IUsbCameraCaptureSettings settings)
        {
        }

        /// <summary>Opens the IP camera's web page; false when no browser could open it.</summary>
        public static bool DisplayCameraProperties(IIPCameraCaptureSettings settings)
        {
            try
            {
                Process.Start(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", settings.IPAddress, settings.HttpPort))?.Dispose();
                return true;
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
