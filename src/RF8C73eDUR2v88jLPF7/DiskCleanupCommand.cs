namespace RF8C73eDUR2v88jLPF7
{
    /// <summary>
    /// <see cref="Storage.DiskCleanupCommand"/> under the name the camera monitor and the
    /// schedule manager use.
    /// </summary>
    internal sealed class DiskCleanupCommand : Storage.DiskCleanupCommand
    {
    }
}
