/*
 * Starts recording for a camera, with an optional confirmation step when monitoring is already
 * running, and reacts when an action stops. While monitoring runs, recording is not started at
 * once: a flag and the pending start type are stored, then StopMonitoring is called. Recording
 * itself starts only through StartRecordingIfAllowed, which needs both permission checks to pass.
 * A one-shot timer can stop a running recording with the unregistered-version stop type.
 * HandleActionStop maps that stop type and the others to schedule-expiry events and log entries.
 */
using System;

using System.Windows.Forms;
using System.Threading;
using SecurityMonitorPro.StringResource;
using System.Globalization;
using Cameras.Settings.Ex;
using ApplicationSettings;
using AppEventLog;
using CameraMonitoring;
using SecurityMonitorPro;
using System.Timers;

using DSUtilities;

namespace CameraMonitoring
{
    sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
    {
        /// <summary>
        /// When confirm is true, a dialog is shown if monitoring is running, and the trial and
        /// permission checks can end the method early. When confirm is false, no dialog is shown
        /// and the monitoring branch skips those checks.
        /// </summary>
        private void StartActionWithConfirmation(bool confirm, ActionStartType startType)
        {
            if (MonitoringStatus == Cameras.MonitoringState.MonitoringInProgress)
            {
                // Short-circuit: with confirm false the dialog is never shown and the branch is
                // taken. With confirm true, only a Yes answer continues; any other result ends the
                // method with nothing changed.
                if (!confirm || Helpers.DialogHelper.ShowConfirmationDialog(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(4614), Strings.MonitoringIsRunningMessage, 
                    System.Environment.NewLine, Camera.Settings.DisplayName, Strings.StopOtherActionAndStartRecordingQuestion),
                    string.Format(CultureInfo.CurrentUICulture, Strings.ActionsRunningForCameraMsgTitle), MessageBoxIcon.Asterisk, ConfirmationDialogType.None).GetDialogResult() == DialogResult.Yes)
                {
                    if (confirm)
                    {
                        // Returns when IsActionLimitedInTrial reports false; the same test guards
                        // the non-monitoring path below.
                        if (!IsActionLimitedInTrial())
                        {
                            return;
                        }
                  
                        // Both checks use CameraAction.Record and run before monitoring is
                        // stopped, so a refusal here leaves monitoring running.
                        if (!CanStartActionInternal(true, CameraAction.Record) || 
                            !CanStartAction(true, CameraAction.Record))
                        {
                            return;
                        }
                    }


                    // Status is read again after the dialog and checks, giving three outcomes:
                    // still monitoring, capturing, or neither.
                    if (MonitoringStatus == Cameras.MonitoringState.MonitoringInProgress)
                    {
                        // The request is parked in these two fields instead of recording now; both
                        // are set before StopMonitoring is called.
                        startRecordingAfterMonitoringStops = true;
                        pendingStartAction = startType;
                        StopMonitoring();
                    }
                    else if (CaptureStatus == Cameras.CaptureState.Capturing)
                    {
                        SetStartType(startType);
                        StartRecordingIfAllowed(confirm);
                    } 
                    else
                    {
                        // Neither monitoring nor capturing: recording is queued for next time
                        // unless the start is scheduled, and a queued broadcast is removed in
                        // every case.
                        if (startType != ActionStartType.Scheduled)
                        {
                            AddActionToStartNextTime(CameraAction.Record);
                        }
                
                        RemoveActionToStartNextTime(CameraAction.Broadcast);
                    }
                }
            }
            else
            {
                // With confirm false the trial test is skipped; StartRecordingIfAllowed still
                // applies the permission checks and passes confirm through.
                if (confirm && !IsActionLimitedInTrial())
                {
                    return;
                }

                SetStartType(startType);
                StartRecordingIfAllowed(confirm);
            }
        }

        /// <summary>
        /// Does nothing when the start type is MotionDetection. The timer is built and its handler
        /// attached only on first use, so repeated calls never subscribe OnTrialLimitElapsed twice.
        /// A timer that is already running is left alone rather than restarted, so its interval is
        /// not reset.
        /// </summary>
        private void StartTrialLimitTimer()
        {
            if (GetStartType() != ActionStartType.MotionDetection)
            {
                if (diskCheckTimer == null)
                {
                    diskCheckTimer = new System.Timers.Timer();
                    diskCheckTimer.Elapsed += new ElapsedEventHandler(OnTrialLimitElapsed);
                    diskCheckTimer.Interval = CheckInterval;
                }

                if (!diskCheckTimer.Enabled)
                {
                    diskCheckTimer.Start();
                }
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent calls run one at a time.
        /// CanStartActionInternal runs first, and if it fails, CanStartAction is not called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void StartRecordingIfAllowed(bool confirm)
        {
            if (CanStartActionInternal(confirm, CameraAction.Record) &&
                    CanStartAction(confirm, CameraAction.Record))
            {
                base.StartRecording();
            }
        }


        private void OnTrialLimitElapsed(object sender, ElapsedEventArgs e)
        {
            // A System.Timers.Timer repeats by default, so stopping it first makes the handler act
            // at most once per start.
            diskCheckTimer.Stop();

            // Only a recording that is in progress or starting is stopped; otherwise the elapsed
            // event is ignored.
            if (RecordingStatus != Cameras.RecordingState.RecordingInProgress && RecordingStatus != Cameras.RecordingState.RecordingStarted)
            {
                return;
            }
            
            // Setting the stop type before StopRecording tags this stop as
            // UnregisteredVersionLimit.
            SetStopType(ActionStopType.UnregisteredVersionLimit);

            base.StopRecording();
        }

        /// <summary>
        /// Reads StopAction once and acts on its type; stop types without a case pass through the
        /// switch with no effect.
        /// </summary>
        private void HandleActionStop()
        {
            ActionStopType actionStopType = StopAction;           
            string message;

            switch (actionStopType)
            {
                case ActionStopType.Manual:
                    scheduledBroadcastActive = false;
                    RaiseScheduleActionExpired(ScheduleActionStopType.Manual);
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                        CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, Strings.ScheduleBroadcastingStoppedManually),
                        LogEntryType.Info
                        )));
                    break;
                case ActionStopType.Scheduled:
                    scheduledBroadcastActive = false;
                    RaiseScheduleActionExpired(ScheduleActionStopType.Completed);
                    
                    // Only Manual gives the stopped-manually message; any other value of
                    // lastScheduleStopType logs the completed message.
                    switch (lastScheduleStopType)
                    {
                        case ScheduleActionStopType.Manual:
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, Strings.ScheduleBroadcastingStoppedManually),
                                LogEntryType.Info
                                )));
                            break;
                        default:
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, Strings.ScheduleBroadcastingCompleted),
                                LogEntryType.Info
                                )));
                            break;
                    }
                 
                    break;
                case ActionStopType.UnregisteredVersionLimit:
                    scheduledBroadcastActive = false;
                    RaiseScheduleActionExpired(ScheduleActionStopType.UnregisteredVersionLimit);

                    // The format string takes the camera name and three message parts; the
                    // purchase message is also used as the link text below.
                    message = string.Format(CultureInfo.CurrentUICulture, 
                        Resources2.StringLookup.GetString(4476),
                        Camera.Settings.DisplayName, 
                        Strings.VideoBroadcastingWasStoppedMessage, Strings.TrialVersionlimitationMessage, Strings.ScheduleManager_UnregisterVersionLimitPurchaseMsg);

                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs( CreateCameraLogEvent(
                        message,
                        LogEntryType.Info, 
                        new LinkInfo[] { CreateLinkInfo(message, 
                            string.Format(CultureInfo.CurrentUICulture, Strings.ScheduleManager_UnregisterVersionLimitPurchaseMsg),
                            new LogLinks.LogLinkBuilder(), null) }
                        )));
                    break;
                // Unlike the cases above, this case leaves scheduledBroadcastActive unchanged.
                case ActionStopType.PreviewFailure:
                    RaiseScheduleActionExpired(ScheduleActionStopType.PreviewFailed);
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252),
                        Camera.Settings.DisplayName, Strings.ScheduleBroadcastingStopped_PreviewFailure),
                        LogEntryType.Info
                        )));                    
                    break;
                // No expiry event is raised here and scheduledBroadcastActive is left as it is;
                // the stop is logged, then scheduled broadcasting is started again.
                case ActionStopType.ApplicationRegistered:
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                        CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, Strings.ScheduleBroadcastingStopped),
                        LogEntryType.Info)
                        ));
                    StartScheduledBroadcasting(); 
                    break;
            }
        }
    }
}
