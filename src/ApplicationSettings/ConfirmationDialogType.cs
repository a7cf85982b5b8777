namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// Confirmation dialogs; as flags it is the set the user chose not to see again.
    /// The plain yes/no dialogs (None, No, YesNo) have no "don't show again" box.
    /// </summary>
    [Flags]
    public enum ConfirmationDialogType
    {
        None = 0,
        No = None,
        YesNo = None,
        /// <summary>The question with a "don't show again" box that DialogHelper records as Cancel.</summary>
        QuestionYesNoDontShowAgain = Cancel,
        EventLog = 2,
        DisableRestoringActionsAfterLaunch = 4,
        /// <summary>Same bit as ApplicationHost.ConfirmationDialogs.CameraSettingsUpdated.</summary>
        CameraSettingsUpdated = 8,
        FullScreenMultiMonitorYes = 16,
        FullScreenMultiMonitorNo = 32,
        EnteringEmptyValueForApiUrlFieldForCustomApiUrlOption = 64,
        UpdatingFolderPathOnLostFocus = 128,
        SwitchToDifferentWorkingFolder = 256,
        ExportingAttributesFromMediaAnalyzerDataGrid = 512,
        Cancel = 1024
    }
}
