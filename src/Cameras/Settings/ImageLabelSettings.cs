/*
 * Holds one picture overlay's settings: image file path, on/off, position and stacking level.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// A picture drawn over the preview.
    /// </summary>
    public class ImageLabelSettings : SettingsBase, IImageLabelSettings
    {
        /// <summary>
        /// Starts empty, not null, so readers of a new instance get a string.
        /// </summary>
        public string ImageFilePath { get; set; } = string.Empty;

        public bool Enabled { get; set; } = true;

        public int X { get; set; }

        public int Y { get; set; }

        public int Level { get; set; }
    }
}
