namespace DSUtilities
{
    /// <summary>
    /// Hands out the one appearance monitor of the program.
    /// </summary>
    public class WindowsAppearanceMonitorFactory
    {
        private readonly IWindowsAppearanceMonitor monitor = new WindowsAppearanceMonitor();

        public static WindowsAppearanceMonitorFactory Instance { get; } = new WindowsAppearanceMonitorFactory();

        public IWindowsAppearanceMonitor GetWindowsAppearanceMonitor()
        {
            return monitor;
        }
    }
}
