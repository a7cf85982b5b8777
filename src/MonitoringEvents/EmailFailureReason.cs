/*
 * Lists the causes a failed e-mail notification is reported with, from unspecified through login,
 * settings, network and disk problems.
 */
namespace MonitoringEvents
{
    /// <summary>Why an e-mail notification failed.</summary>
    public enum EmailFailureReason
    {
        NotSpecified,
        AuthenticationFailure,
        InvalidSettings,
        ConnectionTimedOut,
        NetworkError,
        AccessDeniedToTempWorkingFolder,
        LowDiskSpaceForTempWorkingFolder,
        DiskFull
    }
}
