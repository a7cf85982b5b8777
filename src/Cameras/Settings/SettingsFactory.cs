namespace Cameras.Settings
{
    /// <summary>
    /// Creates camera sub-settings with their defaults.
    /// </summary>
    public class SettingsFactory
    {
        public static SettingsFactory Instance { get; } = new SettingsFactory();

        public ITextLabelSettings CreateTextLabelSettings() => new TextLabelSettings();
    }
}
