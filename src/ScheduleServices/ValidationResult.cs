namespace ScheduleServices
{
    /// <summary>
    /// Whether the licence lets a schedule run.
    /// </summary>
    public enum ValidationResult
    {
        Success,
        UnknownProduct,
        LicenseExpired
    }
}
