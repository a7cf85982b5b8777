namespace LogLinks
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.AudioServicesLinkCommand"/> under the name the camera monitor uses.
    /// </summary>
    internal sealed class AudioServicesLinkCommand : SecurityMonitorPro.AudioServicesLinkCommand
    {
    }
}
