/*
 * Stores the file name prefix and JPEG quality of a camera's photos; the quality defaults to 90 of
 * 100.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Photo options.
    /// </summary>
    public class PhotoSettings : SettingsBase, IPhotoSettings
    {
        public string FileNamePrefix { get; set; } = string.Empty;

        public int JpegQuality { get; set; } = 90;
    }
}
