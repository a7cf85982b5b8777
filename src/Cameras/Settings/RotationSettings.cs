namespace Cameras.Settings
{
    using System.Drawing;
    using SettingsContract;

    /// <summary>
    /// Rotation and flip applied to a camera's frames.
    /// </summary>
    public class RotationSettings : SettingsBase, IRotationSettings
    {
        public RotateFlipType RotateFlip { get; set; } = RotateFlipType.RotateNoneFlipNone;
    }
}
