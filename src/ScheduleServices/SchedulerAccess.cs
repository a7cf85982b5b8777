namespace ScheduleServices
{
    using Licensing;

    /// <summary>
    /// Whether the scheduler may be opened: while the program is registered or in its trial.
    /// </summary>
    public static class SchedulerAccess
    {
        public static bool CanUseScheduler()
        {
            LicenseService licence = LicenseService.Instance2();
            return licence.IsRegistered() || !licence.IsTrialExpired();
        }
    }
}
