namespace PreviewLayoutManager
{
    /// <summary>
    /// How the preview panel is shown: normally inside the main window, or filling a screen.
    /// </summary>
    public enum PlmMode
    {
        None,
        Normal = None,
        Default = None,
        Layout,
        Switching,
        Contract,
        MergeInToSecondMonitor,
        VerticalMode,
        ToMultiMonitor,
        ToFullScreen
    }
}
