namespace CameraScheduling
{
    /// <summary>
    /// <see cref="SecurityMonitorPro.CheckConnectionCommand"/> as the schedule manager names it
    /// without a namespace (it imports both namespaces that hold one).
    /// </summary>
    internal sealed class CheckConnectionCommand : SecurityMonitorPro.CheckConnectionCommand
    {
    }
}
