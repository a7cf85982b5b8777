namespace SMPCustomControls
{
    /// <summary>
    /// What a <see cref="DSButton"/> shows: its image and text, or its image only.
    /// </summary>
    public enum ButtonAppearanceStyle
    {
        ImageAndText,
        ImageOnly
    }
}
