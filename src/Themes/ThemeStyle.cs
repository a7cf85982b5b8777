namespace Themes
{
    /// <summary>
    /// How menus and tool bars are drawn: with gradients, or flat like dialog controls.
    /// </summary>
    public enum ThemeStyle
    {
        Theme2003,
        StyleAsDLGControl
    }
}
