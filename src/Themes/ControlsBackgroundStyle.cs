namespace Themes
{
    /// <summary>
    /// A background filled with one colour or with a gradient between two.
    /// </summary>
    public enum ControlsBackgroundStyle
    {
        Solid,
        Gradient
    }
}
