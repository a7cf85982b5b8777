namespace Cameras.Settings
{
    /// <summary>
    /// Capture from a local (USB) video device, with its audio device.
    /// </summary>
    public interface IUsbCameraCaptureSettings : ICameraCaptureSettings
    {
        string VideoDeviceName { get; set; }

        IAudioDeviceSettings AudioDeviceSettings { get; set; }
    }
}
