/*
 * Stores one preview text label with its defaults: enabled at position 0,0, white text on an
 * opaque black background, and a font of 0.04 times the frame size, so a size of 500 gives 20.
 */
namespace Cameras.Settings
{
    using System.Drawing;
    using SettingsContract;

    /// <summary>
    /// A text label on the preview.
    /// </summary>
    public class TextLabelSettings : SettingsBase, ITextLabelSettings
    {
        public string RtfString { get; set; } = string.Empty;

        public bool Enabled { get; set; } = true;

        public int X { get; set; }

        public int Y { get; set; }

        public int Level { get; set; }

        public int AlphaValue { get; set; } = 255;

        public Color BackColor { get; set; } = Color.Black;

        public Color ForeColor { get; set; } = Color.White;

        public double FontSizeScalingFactor { get; set; } = 0.04;

        public bool IsTrialMessage { get; set; }
    }
}
