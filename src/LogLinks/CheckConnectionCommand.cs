namespace LogLinks
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.CheckConnectionCommand"/> under the name the camera monitor uses.
    /// </summary>
    internal sealed class CheckConnectionCommand : SecurityMonitorPro.CheckConnectionCommand
    {
    }
}
