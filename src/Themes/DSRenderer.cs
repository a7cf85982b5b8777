namespace Themes
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Draws menus and tool bars: under the Desktop theme with the program's blue gradients
    /// (flat when the style is <see cref="ThemeStyle.StyleAsDLGControl"/>), under the System
    /// theme with the system's colours.
    /// </summary>
    public class DSRenderer : ToolStripProfessionalRenderer
    {
        private static readonly Color Light = Color.FromArgb(227, 239, 255);

        private static readonly Color Dark = Color.FromArgb(152, 174, 197);

        private ControlsTheme theme;

        public ThemeStyle ThemeType { get; set; }

        public void SetTheme(ControlsTheme controlsTheme)
        {
            theme = controlsTheme;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (theme == ControlsTheme.System || e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBackground(e);
                return;
            }

            var area = new Rectangle(Point.Empty, e.ToolStrip.Size);
            if (ThemeType == ThemeStyle.StyleAsDLGControl)
            {
                using (var brush = new SolidBrush(Light))
                {
                    e.Graphics.FillRectangle(brush, area);
                }
            }
            else
            {
                using (var brush = new LinearGradientBrush(area, Light, Dark, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, area);
                }
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (theme == ControlsTheme.System)
            {
                base.OnRenderToolStripBorder(e);
            }
        }
    }
}
