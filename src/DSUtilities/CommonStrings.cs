namespace DSUtilities
{
    /// <summary>
    /// Texts shared by the utility library.
    /// </summary>
    public static class CommonStrings
    {
        public static string DriveXFolderY => "{0} ({1})";
    }
}
