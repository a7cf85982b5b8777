namespace DSUtilities
{
    /// <summary>
    /// Path tests written as string extensions.
    /// </summary>
    public static class PathExtensions
    {
        /// <summary>Whether the path is a UNC path (\\server\share).</summary>
        public static bool IsUncPath(this string path) => SecurityMonitorPro.NativeMethods.IsUncPath(path);
    }
}
