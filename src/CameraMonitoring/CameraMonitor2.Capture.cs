/*
 * Partial class part of CameraMonitor2 that reacts to camera capture starting, stopping and
 * failing, and turns those events into log entries and follow-up actions on broadcasting,
 * monitoring and recording. It reads and writes a per-camera record of actions to restart later,
 * through GetActionToStartNextTime, AddActionToStartNextTime and RemoveActionToStartNextTime.
 * Start and stop reasons are kept in StartType/StopType and StartAction/StopAction, so the later
 * event handlers and LogBroadcastingStopped know why something began or ended.
 * RaiseCaptureStartedEvent uses the stored actions to restart monitoring or recording, and
 * broadcasting, after the preview comes up. The flags captureFailureLogged and isConfirmationShown
 * stop repeated failure logs. Network changes re-point the broadcasting IP to an address the
 * machine still has.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Linq;
using System.Globalization;

using System.Collections.Generic;

using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;
using System.Collections.ObjectModel;
using Cameras;
using Cameras.FrameGrabber;
using Cameras.Settings;
using Cameras.Settings.Ex;
using ApplicationSettings;
using AppEventLog;
using DSUtilities.Net;
using Monitoring2;
using ApplicationHost;
using Helpers;
using Navigation;
using CameraLogs;

namespace CameraMonitoring
{
    sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        #region event raisers

        /// <summary>
        /// Builds the broadcasting-stopped log line from StopAction, which callers set just before
        /// calling base.StopBroadcasting. Manual and UnregisteredVersionLimit stops also remove
        /// broadcasting from the next-time actions, so it is not restored on the next start.
        /// PreviewFailure keeps it and logs as Error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LogBroadcastingStopped()
        {
            string actionStatus = StringResource.Strings.VideoBroadcastingWasStoppedMessage;
            
            LogEntryType entryType = LogEntryType.Information;

            // Scheduled and any value not listed keep the default message set above, with
            // Information level.
            switch (StopAction)
            {
                case ActionStopType.Manual:
                    RemoveActionToStartNextTime(CameraAction.Broadcasting);//after broadcasting stopped manually, it must be removed from next time settings
                    actionStatus = StringResource.Strings.VideoBroadcastingWasStoppedManually;
                    break;
                case ActionStopType.UnregisteredVersionLimit:
                    actionStatus = $"{StringResource.Strings.VideoBroadcastingWasStoppedMessage}. {StringResource.Strings.TrialVersionlimitationMessage}";
                    RemoveActionToStartNextTime(CameraAction.Broadcasting);
                    break;
                case ActionStopType.PreviewFailure:
                    actionStatus = StringResource.Strings.CameraPreviewFailedVideoBroadcastingWasStopped;
                    entryType = LogEntryType.Error;
                    break;
                case ActionStopType.None:
                    actionStatus = StringResource.Strings.VideoBroadcastingWasStoppedMessage;
                    break;
                case ActionStopType.ApplicationRegistered:
                    actionStatus = StringResource.Strings.VideoBroadcastingWasStoppedMessage;
                    break;
                case ActionStopType.Scheduled:
                    break;
            }
            // The camera display name and the chosen status are joined through the FormatColonAnd
            // resource.
            string fullErrorMessage = string.Format(StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName, actionStatus);
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(fullErrorMessage, entryType)));
        }
        #endregion
        /// <summary>
        /// A disabled camera returns silently here, while StartCapture shows a purchase reminder
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryStartBroadcasting()
        {
            if (((CameraSettingsDecor)Settings).Disabled)
                return;

            // StartAction is set before the base call so the broadcasting handlers can tell a
            // command start from a scheduled or restored one.
            StartAction = ActionStartType.Manual;
            base.StartBroadcasting(ReasonForStartingBroadcasting.Command);
        }
        /// <summary>
        /// Stops folderCheckTimer, then stops broadcasting only if it is Started or WaitingToStart.
        /// StopAction set to UnregisteredVersionLimit makes LogBroadcastingStopped append the trial
        /// message and drop broadcasting from the next-time actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnUnregisteredLimitTimerElapsed(object sender, ElapsedEventArgs e)
        {
            folderCheckTimer.Stop();
            if ((BroadcastingStatus != BroadcastingState.Started) && (BroadcastingStatus != BroadcastingState.WaitingToStart))
                return;
            StopAction = ActionStopType.UnregisteredVersionLimit;
            base.StopBroadcasting(ReasonForStoppingBroadcasting.Command);

        }
        //If local ip changes after camera is running then camera system dosnt work properly. Unmanaged errors come and broadcast etc doest work.
        //So we have to change local ip when it changes automatically to any of active local ip adresses.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnNetworkAvailabilityChanged(object sender, EventArgs e)
        {
            // Nothing is done while no network is available; the check runs again on the next
            // availability change.
            if (!NetworkInterface.GetIsNetworkAvailable())
                return;
            IEnumerable<string> localIpAdresses = networkUtilities.GetAllLocalIPAddresses();
            // If the configured broadcasting address is still one of the machine's addresses, the
            // settings stay as they are.
            if (localIpAdresses.Contains(Settings.BroadcastingSettings.BroadcastingIpAddress))
                return;

            string newLocalIp = networkUtilities.GetFirstOrDefaultIPAddress();
            // The new address is written into the result of Settings.Clone() and passed to
            // Camera.ApplySettings, not written into Settings directly. The camera then picks up
            // the change through its normal settings path.
            ICameraSettings newSettings = (ICameraSettings)Settings.Clone();
            newSettings.BroadcastingSettings.BroadcastingIpAddress = newLocalIp;
            Camera.ApplySettings(newSettings);
        }

        #region public properties & methods
        /// <summary>
        /// Backed by previousStartAction. It is separate from the StartAction property used for
        /// broadcasting; StartCapture sets it and RaiseCaptureStartedEvent reads it and then resets
        /// it to None.
        /// </summary>
        public ActionStartType StartType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return previousStartAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { previousStartAction = value; }
        }

        /// <summary>
        /// Backed by previousStopAction. The capture stop and failure handlers set it, and
        /// RaiseCaptureStartedEvent checks it for CaptureSettingsChanged. It is separate from
        /// StopAction, which LogBroadcastingStopped reads.
        /// </summary>
        public ActionStopType StopType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return previousStopAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { previousStopAction = value; }
        }

        /// <summary>
        /// Appends one label from CreateTrialLabelSettings to the preview text labels. Nothing
        /// checks for a label already present, so repeated calls add duplicates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddTimestampTextLabel(ICameraSettings e)
        {
            e.PreviewSettings.TextLabels.Add(CreateTrialLabelSettings());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveTimestampTextLabels(ICameraSettings e)
        {
            Collection<ITextLabelSettings> textLabels = e.PreviewSettings.TextLabels;
            // Matches go into a separate list first, because removing items from a Collection<T>
            // while a foreach walks it throws InvalidOperationException.
            List<ITextLabelSettings> textLabelSettingsList = textLabels.Where(ShouldShowTrialMessage).ToList();
            if (textLabelSettingsList.Count == 0)
                    return;

            foreach (var textLabelSettingse in textLabelSettingsList)
            {
                e.PreviewSettings.TextLabels.Remove(textLabelSettingse);
            }
        }

        /// <summary>
        /// A disabled camera only shows the purchase reminder. Otherwise StartType records why
        /// capture is starting before the base class starts it, so RaiseCaptureStartedEvent can
        /// pick its restore path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StartCapture()
        {
            if (((CameraSettingsDecor)Settings).Disabled)
            {
                DialogHelper.ShowPurchaseReminder(PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
                return;
            }

            // Before the first successful start, hasCaptureStarted is false, so the start counts
            // as ApplicationLaunch. Later starts count as PreviewFailure when they run on the
            // thread named "WindowsStart", and as Manual otherwise.
            if (hasCaptureStarted)
                StartType = string.Equals(Thread.CurrentThread.Name, "WindowsStart") ? ActionStartType.PreviewFailure : ActionStartType.Manual;
            else
                StartType = ActionStartType.ApplicationLaunch;

            // Launch and manual starts store Preview as the next-time action, but only when
            // nothing is stored yet, so existing monitoring, recording or broadcasting entries are
            // kept.
            if ((StartType == ActionStartType.ApplicationLaunch) || (StartType == ActionStartType.Manual))
            {
                if (GetActionToStartNextTime() == CameraAction.None)
                    AddActionToStartNextTime(CameraAction.Preview);
            }

            base.StartCapture();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StopCapture()
        {
            // The same thread-name test as in StartCapture fills StartType. Here a stop counts as
            // Manual unless it comes from the "WindowsStart" thread.
            StartType = string.Equals(Thread.CurrentThread.Name, "WindowsStart") ? ActionStartType.PreviewFailure : ActionStartType.Manual;
            base.StopCapture();
        }
        #endregion
        #region overriden methods

        /// <summary>
        /// Runs on every capture failure. It logs the failure at most once until capture starts or
        /// stops again, marks Preview to be restored, then stops broadcasting, then monitoring or
        /// recording.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseCaptureFailedEvent(CaptureFailedEventArgs e)
        {
            // ApplyCurrentCulture runs first so the CurrentUICulture formatting below uses the
            // current culture.
            ApplyCurrentCulture();
            base.RaiseCaptureFailedEvent(e);

            StopType = ActionStopType.PreviewFailure;

            // Each scheduled flag is cleared, and its matching event raised, only when its pending
            // counterpart flag is false.
            if (scheduledCaptureActive && !captureRestartPending)
            {
                scheduledCaptureActive = false;
                RaiseStopped();
            }
            if (scheduledMonitoringActive && !scheduledMonitoringStarted)
            {
                scheduledMonitoringActive = false;
                RaiseResumed();
            }
            if (scheduledBroadcastActive && !broadcastPendingStart)
            {
                scheduledBroadcastActive = false;
                RaiseRestarted();
            }

            // The network-disabled message is logged only the first time; nothing in this class
            // resets isConfirmationShown.
            if ((!isConfirmationShown) && (e.FailureReason == CaptureFailureReason.NetworkConnectionDisabled))
            {
                isConfirmationShown = true;
                string errorMessage = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.NetworkConnectionDisabledLogMessage);
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateLogEntry(errorMessage)));
            }
            // This also runs right after the first log above, so every network-disabled failure
            // sets captureFailureLogged and skips the generic switch below.
            if (isConfirmationShown && (e.FailureReason == CaptureFailureReason.NetworkConnectionDisabled))
            {
                captureFailureLogged = true;
            }

            // captureFailureLogged holds repeated failures of one outage to a single entry.
            // RaiseCaptureStoppedEvent and RaiseCaptureStartedEvent reset it.
            if (!captureFailureLogged)
            {
                captureFailureLogged = true;
                // The switch reads the instance property CaptureFailureReason, not
                // e.FailureReason. That property chooses the text logged.
                switch (CaptureFailureReason)
                {
                    case CaptureFailureReason.UsbCameraHasBeenUnplugged:
                        {
                            string message = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd,
                                Camera.Settings.DisplayName, StringResource.Strings.UsbCameraUnpluggedLogMessage);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Information)));
                        }
                        break;
                    case CaptureFailureReason.CameraIsUsedByAnotherApplication:
                        {
                            string message = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
                                StringResource.Strings.CannotConnectToCamera_Please_Try_Closing_Other_Application);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Information)));
                        }
                        break;
                    case CaptureFailureReason.UsbCameraConnectionFailed:
                        {
                            string message = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
                                StringResource.Strings.UsbCameraConnectionFailedLogMessage);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Information)));
                        }
                        break;
                    default:
                        {
                            string message;
                            string detailsText;
                            // This cast assumes IP camera capture settings. If the capture
                            // settings are another type, it throws InvalidCastException. The
                            // message asks to verify credentials when authentication is already
                            // required, and to specify them otherwise.
                            if (CaptureFailureReason == CaptureFailureReason.UsernamePasswordWrong)
                            {
                                message = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
                                    ((IIPCameraCaptureSettings)Settings.CaptureSettings).IsAuthenticationRequired ?
                                    StringResource.Strings.VerifyCameraAuthenticationDetailsLogMessage : StringResource.Strings.SpecifyCameraAuthenticationDetailsLogMessage);

                                detailsText = string.Format(CultureInfo.CurrentUICulture,
                                    StringResource.Strings.AuthenticationDetailsLogMessage);
                            }
                            else
                            {
                                message = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
                                    StringResource.Strings.VerifyCameraSettingsLogMessage);

                                detailsText = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.CameraSettings);
                            }
                            // The entry has one link built from the message, the details text, a
                            // settings target and a target for this camera's Id, so the user can
                            // open that camera's settings from the log.
                            List<LinkInfo> linkInfos = new List<LinkInfo>();
                            linkInfos.Add(CreateLinkInfo(message, detailsText, new SettingsLinkTarget(),
                                new CameraLinkTarget(((CameraSettingsDecor)Camera.Settings).Id, ActivationMode.Default)));
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, LogEntryType.Information, linkInfos)));
                        }
                        break;
                }
            }

            // Preview is stored again, so the preview is retried at the next start after any
            // failure.
            AddActionToStartNextTime(CameraAction.Preview);
            if (BroadcastingStatus == BroadcastingState.Started || BroadcastingStatus == BroadcastingState.WaitingToStart)
            {
                StopAction = ActionStopType.PreviewFailure;
                base.StopBroadcasting(ReasonForStoppingBroadcasting.Command);
            }

            // When monitoring is running, it is stopped and the method returns, so the recording
            // branch below is skipped in that case.
            if (MonitoringStatus == MonitoringState.Running)
            {
                SetStopAction(ActionStopType.PreviewFailure);
                // Entries for None, ApplicationLaunch and Manual name the camera first. Scheduled
                // entries put the schedule text first and the display name last. Other start
                // actions stop monitoring without a log entry.
                switch (GetStartAction())
                {
                    case ActionStartType.None:
                    case ActionStartType.ApplicationLaunch:
                    case ActionStartType.Manual:
                        RaiseWriteLogEntryEvent(Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.Motion
                            ? new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd,
                            Camera.Settings.DisplayName, StringResource.Strings.MotionDetectionMonitoringStopped_CameraPreviewFailed), LogEntryType.Information))
                            : new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                            StringResource.Strings.FormatCommaAndSpace, Camera.Settings.DisplayName, StringResource.Strings.MotionDetectionAtRegularIntervalStopped,
                            StringResource.Strings.CameraPreviewFailedLogMessage), LogEntryType.Information)));
                        break;
                    case ActionStartType.Scheduled:
                        RaiseWriteLogEntryEvent(Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.Motion
                            ? new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatCommaAndSpace,
                            StringResource.Strings.ScheduledMotionDetectionMonitoringStopped, StringResource.Strings.CameraPreviewFailedLogMessage,
                            Camera.Settings.DisplayName), LogEntryType.Information))
                            : new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatCommaAndSpace,
                            StringResource.Strings.ScheduledMotionDetectionAtRegularIntervalStopped, StringResource.Strings.CameraPreviewFailedLogMessage,
                            Camera.Settings.DisplayName), LogEntryType.Information)));
                        break;
                }
                base.StopMonitoring();
                return;
            }

            // Recording is stopped only if it is Running or WaitingToStart, and StopType is marked
            // PreviewFailure first.
            if (RecordingStatus == RecordingState.Running || RecordingStatus == RecordingState.WaitingToStart)
            {
                SetStopType(ActionStopType.PreviewFailure);
                base.StopRecording();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseCaptureStoppedEvent(CaptureStoppedEventArgs e)
        {
            // A stop resets captureFailureLogged, so the next failure is logged again.
            captureFailureLogged = false;
            base.RaiseCaptureStoppedEvent(e);
            switch (e.Reason)
            {
                // A user stop logs an entry with a link to start the preview again. Unless the
                // camera is disabled, it clears every next-time action, so nothing is restored
                // later.
                case CaptureStopReason.User:
                    {
                        string statusMessage = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
                            StringResource.Strings.CameraPreviewStoppedManually, StringResource.Strings.StartPreview);
                        List<LinkInfo> linkInfos = new List<LinkInfo>();
                        linkInfos.Add(CreateLinkInfo(statusMessage, StringResource.Strings.StartPreview, new PreviewLinkTarget(),
                            new CameraIdLinkTarget(((CameraSettingsDecor)Camera.Settings).Id)));
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(statusMessage, LogEntryType.Information, linkInfos)));

                        if (!((CameraSettingsDecor)Settings).Disabled) SetActionToStartNextTime(CameraAction.None);

                        StopType = ActionStopType.Manual;
                    }
                    break;
                // Settings changes and exceptions both set StopType to CaptureSettingsChanged.
                // RaiseCaptureStartedEvent checks that value to leave the restart of actions to
                // the restore-last-actions path.
                case CaptureStopReason.SettingsChanged:
                case CaptureStopReason.ExceptionErrorOccured:
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                        StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName, StringResource.Strings.CriticalCameraSettingsChanged), LogEntryType.Information)));
                    StopType = ActionStopType.CaptureSettingsChanged;
                    break;
                // A scheduled stop writes no log entry and leaves StopType unchanged.
                case CaptureStopReason.Scheduled:
                    break;
                case CaptureStopReason.None:
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName,
               StringResource.Strings.CameraPreviewStopped), LogEntryType.Information)));
                    StopType = ActionStopType.None;
                    break;
            }
        }

        /// <summary>
        /// Called when capture comes up. It logs the connection and decides, from the actions
        /// stored before this start, what to restart: monitoring or else recording, and
        /// broadcasting on its own. At the end it clears a one-shot settings flag and StartType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseCaptureStartedEvent(CaptureStartedEventArgs e)
        {
            ApplyCurrentCulture();
            hasCaptureStarted = true;

            // A disabled camera forgets its stored actions and only raises the base event, with no
            // log entry and nothing restarted.
            if (((CameraSettingsDecor)Camera.Settings).Disabled)
            {
                RemoveActionToStartNextTime(GetActionToStartNextTime());
                base.RaiseCaptureStartedEvent(e);
                return;
            }

            captureFailureLogged = false;

            // The log entry says "started manually" only when StartType is Manual and the event
            // reason is User. Every other start logs a successful connection.
            if (StartType == ActionStartType.Manual && e.Reason == CaptureStartReason.User)
            {
                var captureErrorMessage = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName, StringResource.Strings.CameraPreviewStartedManually);
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(captureErrorMessage, LogEntryType.Information)));
            }
            else
            {
                //we are always writing because if it connect when trigger stopped and started everytime, it is not understandable.
                var captureErrorMessage = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FormatColonAnd, Camera.Settings.DisplayName, StringResource.Strings.CameraConnectionSuccessful);
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(captureErrorMessage, LogEntryType.Information)));
            }

            var disabledConfirmationDialogs = SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs;
            var disableRestoringActionsAfterLaunch = disabledConfirmationDialogs.HasFlag(ConfirmationDialogType.DisableRestoringActionsAfterLaunch);

            //app is updated, but application settings is set to restore last actions and capture sorce started by settings.
            //By restore last actions settings actions will be started correctly so dont do anything in here.
            if ((e.Reason == CaptureStartReason.SettingsChanged) && (StopType == ActionStopType.CaptureSettingsChanged) && (!disableRestoringActionsAfterLaunch))
            {
                RemoveActionToStartNextTime(GetActionToStartNextTime());
                AddActionToStartNextTime(CameraAction.Preview);
                base.RaiseCaptureStartedEvent(e);
                return;
            }

            // The stored actions are read before Preview is added, so the restore checks below see
            // them as they were before this start.
            CameraAction whatToDoAfterPreviewStarted = GetActionToStartNextTime();
            AddActionToStartNextTime(CameraAction.Preview);

            // Scheduled capture, monitoring and broadcasting that are still active are started
            // again with ActionStartType.Scheduled. The restore branches below skip any action
            // whose scheduled flag is set.
            if (scheduledCaptureActive)
            {
                StartActionWithConfirmation(false, ActionStartType.Scheduled);
            }
            if (scheduledMonitoringActive)
            {
                TryStartActions(false, ActionStartType.Scheduled);
            }
            if (scheduledBroadcastActive)
            {
                StartAction = ActionStartType.Scheduled;
                base.StartBroadcasting(ReasonForStartingBroadcasting.Command);
            }

            // The flag is read again because the scheduled starts above may have changed the
            // settings.
            disableRestoringActionsAfterLaunch = SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.DisableRestoringActionsAfterLaunch);
            // With the flag set, this is always true. Without it, it reduces to
            // RestartPreviouslyRunningActions || StartType != ApplicationLaunch. So restoring is
            // skipped only for an application-launch start with that setting off.
            if ((SettingsProvider.GetInstance().GetSettings().GeneralSettings.RestartPreviouslyRunningActions && StartType == ActionStartType.ApplicationLaunch) ||
                ((StartType != ActionStartType.ApplicationLaunch) && !disableRestoringActionsAfterLaunch || disableRestoringActionsAfterLaunch))
            {
                // Monitoring takes priority: recording is checked only in the else branch, when
                // the stored actions lack the Monitoring flag.
                if (whatToDoAfterPreviewStarted.HasFlag(CameraAction.Monitoring)) //if camera preview says camera needs to be monitoring
                {

                    if ((!scheduledMonitoringActive) && (!scheduledCaptureActive) && (MonitoringStatus == MonitoringState.Stopped))
                    {
                        // A start that follows a preview failure is marked PreviewFailure, and any
                        // other start is marked Manual.
                        SetStartAction(GetStopAction() == ActionStopType.PreviewFailure ? ActionStartType.PreviewFailure : ActionStartType.Manual);

                        // Launch starts and recovery after a preview failure go through
                        // HandleCaptureStarted. Other starts call base.StartMonitoring directly,
                        // after consuming isScheduleActive and recording e.Reason in
                        // captureStartReason.
                        if ((StartType == ActionStartType.ApplicationLaunch) || (GetStopAction() == ActionStopType.PreviewFailure))
                        {
                            HandleCaptureStarted(e);
                        }
                        else
                        {
                            SetStartAction(isScheduleActive ? ActionStartType.UpdateRestartersOnSettingsLoaded : ActionStartType.Manual);

                            isScheduleActive = false;
                            SetStartType(ActionStartType.None);

                            captureStartReason = e.Reason;
                            base.StartMonitoring();
                        }
                    }

                }
                else //if camera preview doesnt say camera needs to be  monitoring
                {
                    if (whatToDoAfterPreviewStarted.HasFlag(CameraAction.Recording))//if camera preview says camera needs to be recording
                    {
                        if ((!scheduledMonitoringActive) && (!scheduledCaptureActive) && (RecordingStatus == RecordingState.Stopped))
                        {
                            // Recording follows the same pattern as monitoring: launch or
                            // preview-failure recovery goes through StartRecordingWithChecks.
                            // Otherwise autoStartSuppressed picks the start type and is then
                            // cleared before base.StartRecording.
                            if (StartType == ActionStartType.ApplicationLaunch || GetStopType() == ActionStopType.PreviewFailure)
                                StartRecordingWithChecks();
                            else
                            {
                                SetStartType(autoStartSuppressed ? ActionStartType.UpdateRestartersOnSettingsLoaded : ActionStartType.Manual);
                                autoStartSuppressed = false;
                                base.StartRecording();
                            }
                        }
                    }
                }


                if (whatToDoAfterPreviewStarted.HasFlag(CameraAction.Broadcasting))//if camera preview says camera needs to be broadcasting
                {
                    // Broadcasting is restored only if it is stopped and not scheduled.
                    // broadcastRestartPending is consumed here, and without a network a log entry
                    // is written instead of starting.
                    if ((!scheduledBroadcastActive) && (BroadcastingStatus == BroadcastingState.Stopped))
                    {
                        StartAction = broadcastRestartPending ? ActionStartType.UpdateRestartersOnSettingsLoaded : ActionStartType.Manual;
                        broadcastRestartPending = false;
                        if (NetworkInterface.GetIsNetworkAvailable())
                            base.StartBroadcasting(ReasonForStartingBroadcasting.Command);
                        else LogBroadcastingNotStartedNoNetwork();
                    }
                }
            }

            // The flag is cleared with XOR only after HasFlag confirmed it is set, so it acts for
            // one capture start and is then turned off.
            if (SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.DisableRestoringActionsAfterLaunch))
                SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs ^= ConfirmationDialogType.DisableRestoringActionsAfterLaunch;

            // StartType is reset before the base event is raised, so the next StartCapture or
            // StopCapture sets it again.
            StartType = ActionStartType.None;
            base.RaiseCaptureStartedEvent(e);
        }

        /// <summary>
        /// Sometimes users disconnects internet access, and broadcasting is impossible but its enabled to start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LogBroadcastingNotStartedNoNetwork()
        {
            // The entry is logged as Error and carries one link that runs CheckConnectionCommand;
            // the link's second target is null.
            string message = string.Format(StringResource.Strings.CameraActionNotStartedDueToNetwork, Settings.DisplayName,
                StringResource.Strings.Action, StringResource.Strings.BroadcastingWasNotStartedSinceNetworkIsNotAvailable, StringResource.Strings.PleaseCheckConnection);
            LinkInfo linkInfo = CreateLinkInfo(message, StringResource.Strings.PleaseCheckConnection, new CheckConnectionCommand(), null);
            CameraLogEntry writtenLog = CreateCameraLogEvent(message, LogEntryType.Error, new LinkInfo[] { linkInfo });
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(writtenLog));
        }

        #endregion
    }
}
