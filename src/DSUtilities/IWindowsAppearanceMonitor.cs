namespace DSUtilities
{
    using System;

    /// <summary>
    /// Tells the system's colour scheme and visual styles, and when they change.
    /// </summary>
    public interface IWindowsAppearanceMonitor
    {
        event EventHandler SystemColorChanged;

        event EventHandler VisualStyleChanged;

        bool IsHighContrastEnabled { get; }

        bool IsVisualStyleOn { get; }
    }
}
