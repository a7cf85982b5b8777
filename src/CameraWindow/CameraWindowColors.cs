namespace CameraWindow
{
    using System.Drawing;

    /// <summary>
    /// The fill behind camera frames, normally and under a high-contrast scheme.
    /// </summary>
    public static class CameraWindowColors
    {
        public static Color FillColorInPreviewState => Color.Black;

        public static Color FillColorInHcPreviewState => SystemColors.Window;
    }
}
