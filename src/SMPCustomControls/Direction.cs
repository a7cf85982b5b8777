namespace SMPCustomControls
{
    /// <summary>
    /// The reading direction of a <see cref="DSPanel"/>'s text.
    /// </summary>
    public enum Direction
    {
        LeftToRight,
        RightToLeft
    }
}
