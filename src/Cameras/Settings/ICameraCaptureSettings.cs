namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Where a camera's frames come from. CriticalSettingsEquals is false when a change needs the capture restarted.
    /// </summary>
    public interface ICameraCaptureSettings : ICloneable
    {
        bool ResizePreviewToFitInWindow { get; set; }

        bool CriticalSettingsEquals(ICameraCaptureSettings other);
    }
}
