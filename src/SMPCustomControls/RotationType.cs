namespace SMPCustomControls
{
    /// <summary>
    /// Whether a <see cref="DSPanel"/>'s text runs across or down the panel.
    /// </summary>
    public enum RotationType
    {
        None,
        Vertical
    }
}
