/*
 * Stored label lists for the preview. Both start as empty collections rather than null, so a new
 * object can be read or added to straight away.
 */
namespace Cameras.Settings
{
    using System.Collections.ObjectModel;
    using SettingsContract;

    /// <summary>
    /// Labels drawn over a camera's picture.
    /// </summary>
    public class CameraPreviewSettings : SettingsBase, ICameraPreviewSettings
    {
        public Collection<ITextLabelSettings> TextLabels { get; set; } = new Collection<ITextLabelSettings>();

        public Collection<IImageLabelSettings> ImageLabels { get; set; } = new Collection<IImageLabelSettings>();
    }
}
