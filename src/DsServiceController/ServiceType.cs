namespace DsServiceController
{
    /// <summary>The Windows services the program checks: Server (LanmanServer) and Windows Audio (Audiosrv).</summary>
    public enum ServiceType
    {
        Server,
        Audio
    }
}
