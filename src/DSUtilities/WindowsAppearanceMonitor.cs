/*
 * Answers high-contrast and visual-style questions on demand and turns SystemEvents preference
 * changes into two events, so listeners can redraw when colours or styles change.
 */
namespace DSUtilities
{
    using System;
    using System.Windows.Forms.VisualStyles;
    using Microsoft.Win32;

    /// <summary>
    /// Reads the appearance from the system and relays the system's preference changes.
    /// </summary>
    internal sealed class WindowsAppearanceMonitor : IWindowsAppearanceMonitor
    {
        public WindowsAppearanceMonitor()
        {
            // The handler stays on the static SystemEvents for as long as the program runs;
            // WindowsAppearanceMonitorFactory creates just one monitor.
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
        }

        public event EventHandler SystemColorChanged;

        public event EventHandler VisualStyleChanged;

        public bool IsHighContrastEnabled => System.Windows.Forms.SystemInformation.HighContrast;

        public bool IsVisualStyleOn => VisualStyleInformation.IsEnabledByUser && System.Windows.Forms.Application.RenderWithVisualStyles;

        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Switching high contrast is reported as an accessibility change and also changes
            // system colours, so both categories raise SystemColorChanged.
            if (e.Category == UserPreferenceCategory.Color || e.Category == UserPreferenceCategory.Accessibility)
            {
                SystemColorChanged?.Invoke(this, EventArgs.Empty);
            }
            else if (e.Category == UserPreferenceCategory.VisualStyle)
            {
                VisualStyleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
