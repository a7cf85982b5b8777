namespace SMPCustomControls
{
    /// <summary>
    /// Which colour set a <see cref="DSPanel"/> uses outside the Desktop theme: the base panel's
    /// or the header's.
    /// </summary>
    public enum PanelMode
    {
        BasePanel,
        HeaderPanel
    }
}
