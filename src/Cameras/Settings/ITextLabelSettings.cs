namespace Cameras.Settings
{
    using System;
    using System.Drawing;

    /// <summary>
    /// A text label on the preview: position, colours, stacking level.
    /// </summary>
    public interface ITextLabelSettings : IGenericTextLabelSettings, ICloneable
    {
        bool Enabled { get; set; }

        int X { get; set; }

        int Y { get; set; }

        int Level { get; set; }

        /// <summary>0 (transparent) to 255 (opaque) background.</summary>
        int AlphaValue { get; set; }

        Color BackColor { get; set; }

        Color ForeColor { get; set; }

        /// <summary>Font size as a share of the frame size.</summary>
        double FontSizeScalingFactor { get; set; }

        /// <summary>True for the label the trial version stamps on the picture.</summary>
        bool IsTrialMessage { get; set; }
    }
}
