namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// Confirmation dialogs; as flags it is the set the user chose not to see again.
    /// The plain yes/no dialogs (None, No, YesNo) have no "don't show again" box. The dialogs the
    /// main window asks share their bits with the names DialogHelper records the choice under.
    /// </summary>
    [Flags]
    public enum ConfirmationDialogType
    {
        None = 0,
        No = None,
        YesNo = None,
        QuestionYesNoDontShowAgain = Cancel,
        EventLog = EnteringEmptyValueForApiUrlFieldForCustomApiUrlOption,
        DisableRestoringActionsAfterLaunch = 4,
        /// <summary>Same bit as ApplicationHost.ConfirmationDialogs.CameraSettingsUpdated.</summary>
        CameraSettingsUpdated = 8,
        FullScreenMultiMonitorYes = SwitchToDifferentWorkingFolder,
        FullScreenMultiMonitorNo = ExportingAttributesFromMediaAnalyzerDataGrid,
        EnteringEmptyValueForApiUrlFieldForCustomApiUrlOption = 64,
        UpdatingFolderPathOnLostFocus = 128,
        SwitchToDifferentWorkingFolder = 256,
        ExportingAttributesFromMediaAnalyzerDataGrid = 512,
        Cancel = 1024
    }
}
