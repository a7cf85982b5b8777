namespace SecurityMonitorPro
{
    using Cameras.Settings;

    /// <summary>Edits a copy of a camera's photo settings.</summary>
    public class TriggerAndActionsForm : SettingsDialog<IPhotoSettings>
    {
        public TriggerAndActionsForm(ICameraSettings settings)
            : base("Photos - " + settings.DisplayName, settings.PhotoSettings)
        {
        }

        public IPhotoSettings GetPhotoSettings() => Edited;

        protected override string ValidateInput() => Check(Copy);

        /// <summary>Returns null when the photo settings can be used, otherwise why not.</summary>
        public static string Check(IPhotoSettings settings)
        {
            if (!string.IsNullOrEmpty(settings.FileNamePrefix) && !IsValidFileName(settings.FileNamePrefix))
            {
                return "The file name prefix holds characters file names cannot hold.";
            }

            return settings.JpegQuality < 1 || settings.JpegQuality > 100 ? "The JPEG quality must be between 1 and 100." : null;
        }
    }
}
