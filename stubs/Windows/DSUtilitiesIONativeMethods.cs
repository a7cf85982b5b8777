// Stand-in for shlwapi's PathIsNetworkPath: the path's form and its drive decide.
namespace DSUtilities.IO
{
    /// <summary>
    /// The shell path test the file commands use.
    /// </summary>
    public static class NativeMethods
    {
        public static bool PathIsNetworkPath(string path) => SecurityMonitorPro.NativeMethods.IsNetworkPath(path);
    }
}
