namespace SMPCustomControls
{
    using System;

    /// <summary>The settings windows a notification window belongs to.</summary>
    [Flags]
    public enum NotificationWindowType
    {
        None = 0,
        AddEditCameraForm = 1,
        ApplicationSettingsForm = 2
    }
}
