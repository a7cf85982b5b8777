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
        public List<ICameraSettings> CloneCameraSettings(IEnumerable<ICameraSettings> e)
        {
            return e.Select(CloneSettings)
                .ToList();
        }

        /// <summary>
        /// Copies only the display name, capture settings and preview settings. Every other setting
        /// keeps the factory defaults. The recording and photo file name prefixes are set to the
        /// source's display name.
        /// </summary>
        private static ICameraSettings CloneSettings(ICameraSettings e)
        {
            var cameraSettings = CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            cameraSettings.DisplayName = e.DisplayName;
            // These are reference assignments, so the clone shares these settings objects with the
            // source.
            cameraSettings.CaptureSettings = e.CaptureSettings;
            cameraSettings.PreviewSettings = e.PreviewSettings;
            cameraSettings.RecordingSettings.FileNamePrefix = e.DisplayName;
            cameraSettings.PhotoSettings.FileNamePrefix = e.DisplayName;
            return cameraSettings;
        }
    }
}
