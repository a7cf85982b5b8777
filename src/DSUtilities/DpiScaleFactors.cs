namespace DSUtilities
{
    using System;
    using System.Drawing;

    /// <summary>
    /// The screen's resolution against the 96 DPI layouts are designed at.
    /// </summary>
    public static class DpiScaleFactors
    {
        private static readonly Lazy<PointF> Dpi = new Lazy<PointF>(() =>
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new PointF(graphics.DpiX, graphics.DpiY);
            }
        });

        public static double ScaleFactorX => Dpi.Value.X / 96d;

        public static double ScaleFactorY => Dpi.Value.Y / 96d;
    }
}
