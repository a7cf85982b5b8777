/*
 * Writes start-up and screensaver settings into the current user's registry; a start-up entry is
 * one named value under the Run key.
 */
namespace DSUtilities.SystemInformation
{
    using Microsoft.Win32;

    /// <summary>
    /// Launching at start-up (the user's Run key) and the screensaver (Control Panel\Desktop), in
    /// the registry; power schemes are in stubs/Windows.
    /// </summary>
    public partial class SystemUtilities
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static void EnableLaunchAppOnWindowsStartup(LaunchParameter parameter)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                // The path is quoted so spaces in it survive; with a null or empty command,
                // TrimEnd drops the trailing space.
                key.SetValue(parameter.ApplicationName, ("\"" + parameter.ApplicationPath + "\" " + parameter.Command).TrimEnd());
            }
        }

        public static void DisableLaunchAppOnWindowsStartup(string applicationName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                // A missing Run key gives null, and the false argument makes an absent value no
                // error, so disabling twice is harmless.
                key?.DeleteValue(applicationName, false);
            }
        }

        public void EnableScreensaver(bool enable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
            {
                key.SetValue("ScreenSaveActive", enable ? "1" : "0");
            }
        }
    }
}
