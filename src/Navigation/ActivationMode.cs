namespace Navigation
{
    /// <summary>
    /// Which page the camera settings window opens at. Default is the general settings page.
    /// </summary>
    public enum ActivationMode
    {
        Default,
        General_Settings = Default,
        Modified,
        GridLayout
    }
}
