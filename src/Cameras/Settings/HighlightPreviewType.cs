namespace Cameras.Settings
{
    /// <summary>
    /// How detected motion is marked on the preview.
    /// </summary>
    public enum HighlightPreviewType
    {
        None,
        Rectangle,
        Fill
    }
}
