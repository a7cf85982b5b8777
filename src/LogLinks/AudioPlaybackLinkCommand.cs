namespace LogLinks
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.AudioPlaybackLinkCommand"/> under the name the camera monitor uses.
    /// </summary>
    internal sealed class AudioPlaybackLinkCommand : SecurityMonitorPro.AudioPlaybackLinkCommand
    {
    }
}
