namespace SMQbtdqP2o1ML1JPtp
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.AudioDeviceLinkCommand"/> under the name the camera monitor uses.
    /// </summary>
    internal sealed class AudioDeviceLinkCommand : SecurityMonitorPro.AudioDeviceLinkCommand
    {
    }
}
