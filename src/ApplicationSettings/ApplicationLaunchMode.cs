namespace ApplicationSettings
{
    /// <summary>
    /// How the main window shows itself when the program starts.
    /// </summary>
    public enum ApplicationLaunchMode
    {
        DashboardMode,
        FullPreviewMode,
        HiddenMode
    }
}
