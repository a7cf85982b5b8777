/*
 * Stores the device names of a local camera, and creates a new audio device settings object for
 * each instance.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Capture from a local (USB) video device.
    /// </summary>
    public class UsbCameraCaptureSettings : SettingsBase, IUsbCameraCaptureSettings
    {
        public string VideoDeviceName { get; set; } = string.Empty;

        public IAudioDeviceSettings AudioDeviceSettings { get; set; } = new AudioDeviceSettings();

        public bool ResizePreviewToFitInWindow { get; set; } = true;

        /// <summary>
        /// Gives false for settings that are not a USB camera's. Otherwise the video device name
        /// must match and the audio settings do their own comparison; the preview resize flag is
        /// not compared.
        /// </summary>
        public bool CriticalSettingsEquals(ICameraCaptureSettings other) =>
            other is IUsbCameraCaptureSettings usb && usb.VideoDeviceName == VideoDeviceName
            && AudioDeviceSettings.CriticalSettingsEquals(usb.AudioDeviceSettings);
    }
}
