namespace CameraWindow
{
    /// <summary>
    /// How a camera frame fills its window: whole and in proportion, or stretched over it.
    /// </summary>
    public enum PreviewMode
    {
        Default,
        StretchToFit,
        ResizableStretchToFit
    }
}
