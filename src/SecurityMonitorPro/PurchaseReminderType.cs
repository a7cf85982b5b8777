namespace SecurityMonitorPro
{
    /// <summary>
    /// Why the purchase reminder is shown.
    /// </summary>
    public enum PurchaseReminderType
    {
        ShownOnApplicationLaunch,
        StartingActionsLimitedInTrialVersion,
        ExceedingMaxNumberOfCamerasInTrialVersion,
        ExceedingMaxNumberOfRegisteredCameras,
        StartingActionsOnCameraDisabledDueToLicenseLimit
    }
}
