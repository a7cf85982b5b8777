/*
 * Paints a rectangle with a linear gradient between two colours or with one solid colour, as the
 * background style chooses.
 */
namespace DSControls
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Themes;

    /// <summary>
    /// Fills control backgrounds with a solid colour or a linear gradient.
    /// </summary>
    internal static class GradientPainter
    {
        public static void Fill(Graphics graphics, Rectangle area, ControlsBackgroundStyle style, Color solid, Color begin, Color end, LinearGradientMode mode)
        {
            // A linear gradient brush cannot be built over an empty rectangle, so zero or negative
            // sizes paint nothing.
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }

            // Any style other than Gradient uses the solid colour. The brush is disposed after the
            // single fill.
            using (Brush brush = style == ControlsBackgroundStyle.Gradient ? (Brush)new LinearGradientBrush(area, begin, end, mode) : new SolidBrush(solid))
            {
                graphics.FillRectangle(brush, area);
            }
        }
    }
}
