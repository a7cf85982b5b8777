namespace ApplicationSettings
{
    /// <summary>
    /// Settings the media analyzer window is opened with.
    /// </summary>
    public interface IMediaAnalyzerSettings
    {
    }
}
