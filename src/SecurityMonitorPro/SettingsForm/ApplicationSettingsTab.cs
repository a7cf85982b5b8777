// Files that import only the root namespace write SettingsForm.ApplicationSettingsTab, while others
// import SecurityMonitorPro.SettingsForm as a namespace; the alias makes both spellings meet.
global using SettingsForm = SecurityMonitorPro.SettingsForm;

namespace SecurityMonitorPro.SettingsForm
{
    /// <summary>
    /// The tabs of the application settings dialog that messages and links can open.
    /// </summary>
    public enum ApplicationSettingsTab
    {
        General,
        VideoAndPhoto,
        EventLogging,
        Security,
        Advanced
    }
}
