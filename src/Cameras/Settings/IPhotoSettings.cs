namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Photo options.
    /// </summary>
    public interface IPhotoSettings : ICloneable
    {
        string FileNamePrefix { get; set; }

        /// <summary>1 to 100.</summary>
        int JpegQuality { get; set; }
    }
}
