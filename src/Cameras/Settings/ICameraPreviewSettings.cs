namespace Cameras.Settings
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Labels drawn over a camera's picture.
    /// </summary>
    public interface ICameraPreviewSettings : ICloneable
    {
        Collection<ITextLabelSettings> TextLabels { get; set; }

        Collection<IImageLabelSettings> ImageLabels { get; set; }
    }
}
