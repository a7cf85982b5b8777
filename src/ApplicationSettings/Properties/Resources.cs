namespace ApplicationSettings.Properties
{
    /// <summary>
    /// Resources of the settings library. It holds no entries the program reads; the main
    /// window's designer imports this namespace.
    /// </summary>
    internal static class Resources
    {
    }
}
