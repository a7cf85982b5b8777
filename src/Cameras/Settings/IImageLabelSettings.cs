namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// A picture drawn over the preview.
    /// </summary>
    public interface IImageLabelSettings : ICloneable
    {
        string ImageFilePath { get; set; }

        bool Enabled { get; set; }

        int X { get; set; }

        int Y { get; set; }

        int Level { get; set; }
    }
}
