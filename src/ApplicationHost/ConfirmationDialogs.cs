namespace ApplicationHost
{
    using System;

    /// <summary>
    /// Confirmation-dialog bits tested against IGeneralSettings.DisabledConfirmationDialogs.
    /// </summary>
    [Flags]
    public enum ConfirmationDialogs
    {
        CameraSettingsUpdated = (int)ApplicationSettings.ConfirmationDialogType.CameraSettingsUpdated
    }
}
