namespace MediaAnalyzerCore
{
    /// <summary>Kind of media file.</summary>
    public enum MediaType
    {
        Image,
        Video
    }
}
