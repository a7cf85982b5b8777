namespace Themes
{
    /// <summary>
    /// The colour scheme of the program's controls: its own blue one, or the system's colours.
    /// </summary>
    public enum ControlsTheme
    {
        Desktop,
        System
    }
}
