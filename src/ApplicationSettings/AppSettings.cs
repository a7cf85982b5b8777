namespace ApplicationSettings
{
    using SettingsContract;

    /// <summary>
    /// The application settings tree with the values of a new install.
    /// </summary>
    public class AppSettings : SettingsBase, IApplicationSettings
    {
        public IGeneralSettings GeneralSettings { get; set; } = new GeneralSettings();

        public IApplicationState ApplicationState { get; set; } = new ApplicationState();

        public IMediaAnalyzerSettings MediaAnalyzerSettings { get; set; } = new MediaAnalyzerSettings();
    }
}
