namespace ThumbnailStripControl.Utilities
{
    using DSUtilities;

    /// <summary>
    /// Screen scaling the strip sizes itself by.
    /// </summary>
    public static class GeneralUtilities
    {
        /// <summary>Vertical DPI of the screen over 96.</summary>
        public static double ScaleFactorY => DpiScaleFactors.ScaleFactorY;
    }
}
