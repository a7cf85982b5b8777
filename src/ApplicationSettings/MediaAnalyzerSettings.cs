namespace ApplicationSettings
{
    using SettingsContract;

    /// <summary>
    /// Media analyzer options.
    /// </summary>
    public class MediaAnalyzerSettings : SettingsBase, IMediaAnalyzerSettings
    {
    }
}
