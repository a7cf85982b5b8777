/*
 * Holds what one camera settings page needs: settings, title and camera, stored as given with no
 * checks.
 */
using Cameras;
using Cameras.Settings;
using DSUtilities.Templates;

namespace App.CameraSettingsForms
{
    internal sealed class CameraSettingsPage : DSUtilities.Templates.SettingsForm.ISettingsPageData
    {
        private ICameraSettings cameraSettings;
        internal ICameraSettings GetCameraSettings() => this.cameraSettings;
        internal void SetCameraSettings(ICameraSettings value) => this.cameraSettings = value;

		private string title;
        internal string GetTitle() => this.title;
        internal void SetTitle(string value) => this.title = value;

		internal ICamera Camera { get; set; }

        /// <summary>
        /// Sets nothing, so settings, title and camera stay null until their setters run.
        /// </summary>
        public CameraSettingsPage()
        {
        }
    }
}
