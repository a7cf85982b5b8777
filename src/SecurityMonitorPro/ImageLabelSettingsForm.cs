/*
 * Edits an image label. The label is accepted only when its position is not negative and its file
 * exists and loads as an image.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.Drawing;
    using Cameras.Settings;

    /// <summary>Edits a copy of an image label drawn on a camera's picture (a camera label or a logo).</summary>
    public class ImageLabelSettingsForm : SettingsDialog<IImageLabelSettings>
    {
        public ImageLabelSettingsForm(IImageLabelSettings settings, bool cameraLabel)
            : base(cameraLabel ? "Camera image label" : "Image label", settings)
        {
        }

        public IImageLabelSettings GetImageLabelSettings() => Edited;

        protected override string ValidateInput()
        {
            if (Copy.X < 0 || Copy.Y < 0)
            {
                return "The label's position cannot be negative.";
            }

            // Existence is checked first, so a missing file gets its own message before any
            // decoding is tried.
            if (!IsExistingFile(Copy.ImageFilePath))
            {
                return "Choose an existing image file.";
            }

            try
            {
                // The image is loaded only to prove it decodes, and using disposes it at once so
                // the file is not held open.
                using (Image.FromFile(Copy.ImageFilePath))
                {
                    return null;
                }
            }
            catch (Exception e) when (e is OutOfMemoryException || e is ArgumentException || e is System.IO.IOException)
            {
                return "The file is not a picture.";
            }
        }
    }
}
