namespace DSUtilities.Templates.SettingsForm
{
    /// <summary>
    /// The data a settings page hands back when the settings are applied.
    /// </summary>
    public interface ISettingsPageData
    {
    }
}
