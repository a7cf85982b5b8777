/*
 * Builds new camera settings from existing ones, one per source and in input order. Each copy is a
 * fresh factory object that takes the display name plus capture and preview settings, and uses the
 * display name as the recording and photo file-name prefix.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Cameras.Settings;
using Cameras.Settings.Ex;

#endregion

namespace CameraSettingsCloning
{
    internal class CameraSettingsCloner
    {
        public List<ICameraSettings> CloneCameraSettings(IEnumerable<ICameraSettings> settings)
        {
            return settings.Select(CloneSettings)
                .ToList();
        }

        private static ICameraSettings CloneSettings(ICameraSettings source)
        {
            var cameraSettings = CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            cameraSettings.DisplayName = source.DisplayName;
            cameraSettings.CaptureSettings = source.CaptureSettings;
            cameraSettings.PreviewSettings = source.PreviewSettings;
            // For example, a source named "Porch" gives both file-name prefixes the value "Porch";
            // all other fields keep factory defaults.
            cameraSettings.RecordingSettings.FileNamePrefix = source.DisplayName;
            cameraSettings.PhotoSettings.FileNamePrefix = source.DisplayName;
            return cameraSettings;
        }
    }
}
