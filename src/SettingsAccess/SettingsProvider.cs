namespace SettingsAccess
{
    /// <summary>
    /// The settings provider as the files importing this namespace reach it: the program's one
    /// provider.
    /// </summary>
    public static class SettingsProvider
    {
        public static ApplicationHost.SettingsProvider GetInstance()
        {
            return ApplicationHost.SettingsProvider.GetInstance();
        }
    }
}
