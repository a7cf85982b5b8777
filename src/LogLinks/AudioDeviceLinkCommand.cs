namespace LogLinks
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.AudioDeviceLinkCommand"/> under the name the camera monitor uses.
    /// </summary>
    internal sealed class AudioDeviceLinkCommand : SecurityMonitorPro.AudioDeviceLinkCommand
    {
    }
}
