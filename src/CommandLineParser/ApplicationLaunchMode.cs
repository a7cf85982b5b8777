namespace CommandLineParser
{
    /// <summary>
    /// How the main window shows itself when the program starts.
    /// </summary>
    public enum ApplicationLaunchMode
    {
        /// <summary>The window as the user left it.</summary>
        Normal,
        HiddenMode,
        FullPreviewMode,

        /// <summary>Started for a scheduled task: the window starts transparent.</summary>
        BackgroundMode
    }
}
