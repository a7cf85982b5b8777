/*
 * Handles this camera monitor's email-notification outcomes and monitoring stop. It turns them
 * into camera log entries and also exposes lock-guarded add, remove and raise methods for its
 * lifecycle events. A failed email is mapped from its failure reason to a localized error entry,
 * sometimes with a link that opens email alert settings for this camera. A temporary-folder
 * failure instead records a stop reason and stops monitoring on a background thread. The recorded
 * start action decides how a monitoring stop is handled, and is then cleared. A pending request
 * can then start recording or restart monitoring.
 */
using System;
using AppEventLog;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using App.Commands.CameraCommandArgs;
using App.Commands.EmailAlert;
using Helpers;
using Application;
using Monitoring2;
using MonitoringEvents;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        #region RaiseEmailNotificationFailedEvent

        /// <summary>
        /// The base event is raised first and the log entry is written after it. Only Alert and
        /// Periodic email types lead to any logging or stopping; other types fall through both
        /// switches and do nothing beyond the base call.
        /// </summary>
        protected override void RaiseEmailNotificationFailedEvent(EmailNotificationFailedEventArgs e)
        {
            // Runs before any resource string in this method is read or formatted.
            ApplyCurrentCulture();
            base.RaiseEmailNotificationFailedEvent(e);

            // One command and one argument object are built up front and shared by whichever link
            // entry below is created; the arguments carry this camera's Id and the main form.
            var command = new EmailAlertCommand();
            var commandArgs = new CameraCommandArgs2(DialogHelper.MainForm, Camera.Settings.Id);
            switch (e.EmailType)
            {
                case EmailType.Alert:
                case EmailType.Periodic:
                    string msg;
                    Thread stopMonitor;
                    // Failure reasons not listed in this switch add nothing after the base event.
                    switch (e.FailureReason)
                    {
                        // Authentication failures and invalid settings both get a link labelled
                        // with the authentication-details text. They differ only in the hint
                        // placed in the message template.
                        case EmailFailureReason.AuthenticationFailure:
                            msg = string.Format(CultureInfo.CurrentUICulture,
                                SecurityMonitorPro.StringResource.Strings.CameraLogMessageTemplate, 
                                Camera.Settings.DisplayName, 
                                Strings.EmailSendingFailed,
                                Strings.PleaseSpecifyEmailServer);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEvent(msg, LogEntryType.Error,
                                    new List<LinkInfo>
                                        {CreateLinkInfo(msg, Strings.AuthenticationDetails, command, commandArgs)})));
                            break;
                        case EmailFailureReason.InvalidSettings:
                            msg = string.Format(CultureInfo.CurrentUICulture,
                                SecurityMonitorPro.StringResource.Strings.CameraLogMessageTemplate, 
                                Camera.Settings.DisplayName, 
                                Strings.EmailSendingFailed,
                                Strings.PleaseVerifyEmailServer);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEvent(msg, LogEntryType.Error,
                                    new List<LinkInfo>
                                        {CreateLinkInfo(msg, Strings.AuthenticationDetails, command, commandArgs)})));
                            break;
                        // A timeout gets a plain error entry with no link, built with
                        // CreateCameraLogEntry rather than CreateCameraLogEvent.
                        case EmailFailureReason.ConnectionTimedOut:
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                                        SecurityMonitorPro.StringResource.Strings.CameraLogMessageTemplate,
                                        Camera.Settings.DisplayName, Strings.EmailSendingFailed,
                                        Strings.PleaseCheckNetworkConnection), LogEntryType.Error)));
                            break;
                        // An unspecified reason and a network error share one message, and their
                        // link is labelled as email settings rather than authentication details.
                        case EmailFailureReason.NotSpecified:
                        case EmailFailureReason.NetworkError:
                            msg = string.Format(CultureInfo.CurrentUICulture,
                                SecurityMonitorPro.StringResource.Strings.CameraLogMessageTemplate, 
                                Camera.Settings.DisplayName, 
                                Strings.EmailSendingFailed,
                                Strings.PleaseVerifyYourEmailSettings);
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                                CreateCameraLogEvent(msg, LogEntryType.Error,
                                    new List<LinkInfo> {CreateLinkInfo(msg, Strings.EmailSettings, command, commandArgs)})));
                            break;
                        // No log entry is written for this case. The stop type is recorded before
                        // the stop thread starts, so anything reading GetStopAction while
                        // monitoring stops sees this reason.
                        case EmailFailureReason.AccessDeniedToTempWorkingFolder:
                            SetStopAction(ActionStopType.AccessDeniedToTempWorkingFolder);
                            stopMonitor =
                                new Thread(base.StopMonitoring) {IsBackground = true};
                            stopMonitor.Start();
                            break;
                        // Low disk space and a full disk map to the same stop type and take the
                        // same background stop path.
                        case EmailFailureReason.LowDiskSpaceForTempWorkingFolder:
                        case EmailFailureReason.DiskFull:
                            SetStopAction(ActionStopType.LowDiscSpaceForTemporaryWorkingFolder);
                            stopMonitor = new Thread(base.StopMonitoring) {IsBackground = true};
                            stopMonitor.Start();
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region RaiseStartingEmailNotificationEvent

        /// <summary>
        /// Writes an information entry saying an email is being sent. For a periodic email the
        /// entry reads as the camera command template filled with the display name and
        /// "&lt;interval text&gt; (&lt;sending text&gt;)".
        /// </summary>
        protected override void RaiseStartingEmailNotificationEvent(StartingEmailNotificationEventArgs e)
        {
            ApplyCurrentCulture();
            base.RaiseStartingEmailNotificationEvent(e);

            string emailType = GetEmailTypeMessage(e.EmailType);

            // A null from GetEmailTypeMessage means the email type has no message, so nothing is
            // logged.
            if (emailType == null)
                return;
            string userCommand = string.Format("{0} ({1})", emailType, Strings.SendingEmailNotification);
            string commandLogMessage = string.Format(Strings.CameraCommandLogMessage, Settings.DisplayName, userCommand);
            var entry = CreateCameraLogEntry(commandLogMessage, LogEntryType.Information);
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(entry));
        }

        #endregion

        #region GetEmailTypeMessage

        /// <summary>
        /// Alert maps to the motion-detected text, and Periodic maps to the interval text filled
        /// with the monitoring interval string. Every other type returns null, which callers treat
        /// as nothing to log.
        /// </summary>
        private string GetEmailTypeMessage(EmailType emailType)
        {
            switch (emailType)
            {
                case EmailType.Alert:
                    return Strings.MotionWasDetected;
                case EmailType.Periodic:
                    return string.Format(Strings.AtNInterval, Settings.MonitoringSettings.IntervalString);
            }
            return null;
        }

        #endregion

        #region Started

        /// <summary>
        /// Each lifecycle event below has its own delegate field and lock object, so subscribing to
        /// one event never waits on another. Adding the same handler twice makes it run twice, and
        /// removing one that was never added leaves the delegate unchanged.
        /// </summary>
        public void AddStarted(EventHandler<EventArgs> handler)
        {
            lock (startedLock)
            {
                startedHandler += handler;
            }
        }

        public void RemoveStarted(EventHandler<EventArgs> handler)
        {
            lock (startedLock)
            {
                startedHandler -= handler;
            }
        }

        /// <summary>
        /// The handlers run while the lock is held. A subscribe or unsubscribe from another thread
        /// waits until raising finishes, while a handler on the same thread may re-enter because
        /// the lock is reentrant.
        /// </summary>
        private void RaiseStarted()
        {
            lock (startedLock)
            {
                if (startedHandler != null)
                    startedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region Stopped

        /// <summary>
        /// Same locking pattern as the started event, guarded by stoppedLock.
        /// </summary>
        public void AddStopped(EventHandler<EventArgs> handler)
        {
            lock (stoppedLock)
            {
                stoppedHandler += handler;
            }
        }

        public void RemoveStopped(EventHandler<EventArgs> handler)
        {
            lock (stoppedLock)
            {
                stoppedHandler -= handler;
            }
        }

        /// <summary>
        /// A new empty EventArgs is passed each time; subscribers get no details about the stop.
        /// </summary>
        private void RaiseStopped()
        {
            lock (stoppedLock)
            {
                if (stoppedHandler != null)
                    stoppedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region ScheduleActionStopped

        /// <summary>
        /// The schedule-action events carry a ScheduleActionStopType wrapped in
        /// BroadcastingEventArgs, unlike the plain lifecycle events.
        /// </summary>
        public void AddScheduleActionStopped(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionStoppedLock)
            {
                scheduleActionStoppedHandler += handler;
            }
        }

        public void RemoveScheduleActionStopped(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionStoppedLock)
            {
                scheduleActionStoppedHandler -= handler;
            }
        }

        /// <summary>
        /// The stop type passed in is wrapped unchanged; with no subscribers nothing is created.
        /// </summary>
        private void RaiseScheduleActionStopped(ScheduleActionStopType stopType)
        {
            lock (scheduleActionStoppedLock)
            {
                if (scheduleActionStoppedHandler != null)
                    scheduleActionStoppedHandler(this, new BroadcastingEventArgs(stopType));
            }
        }

        #endregion

        #region Paused

        /// <summary>
        /// Same lock-per-event pattern, guarded by pausedLock.
        /// </summary>
        public void AddPaused(EventHandler<EventArgs> handler)
        {
            lock (pausedLock)
            {
                pausedHandler += handler;
            }
        }

        public void RemovePaused(EventHandler<EventArgs> handler)
        {
            lock (pausedLock)
            {
                pausedHandler -= handler;
            }
        }

        private void RaisePaused()
        {
            lock (pausedLock)
            {
                if (pausedHandler != null)
                    pausedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region Resumed

        /// <summary>
        /// Same lock-per-event pattern, guarded by resumedLock.
        /// </summary>
        public void AddResumed(EventHandler<EventArgs> handler)
        {
            lock (resumedLock)
            {
                resumedHandler += handler;
            }
        }

        public void RemoveResumed(EventHandler<EventArgs> handler)
        {
            lock (resumedLock)
            {
                resumedHandler -= handler;
            }
        }

        private void RaiseResumed()
        {
            lock (resumedLock)
            {
                if (resumedHandler != null)
                    resumedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region ScheduleActionCancelled

        /// <summary>
        /// Cancelled uses its own lock and delegate, separate from stopped and expired, though all
        /// three take the same argument type.
        /// </summary>
        public void AddScheduleActionCancelled(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionCancelledLock)
            {
                scheduleActionCancelledHandler += handler;
            }
        }

        public void RemoveScheduleActionCancelled(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionCancelledLock)
            {
                scheduleActionCancelledHandler -= handler;
            }
        }

        private void RaiseScheduleActionCancelled(ScheduleActionStopType stopType)
        {
            lock (scheduleActionCancelledLock)
            {
                if (scheduleActionCancelledHandler != null)
                    scheduleActionCancelledHandler(this, new BroadcastingEventArgs(stopType));
            }
        }

        #endregion

        #region Reset

        /// <summary>
        /// Same lock-per-event pattern, guarded by resetLock.
        /// </summary>
        public void AddReset(EventHandler<EventArgs> handler)
        {
            lock (resetLock)
            {
                resetHandler += handler;
            }
        }

        public void RemoveReset(EventHandler<EventArgs> handler)
        {
            lock (resetLock)
            {
                resetHandler -= handler;
            }
        }

        private void RaiseReset()
        {
            lock (resetLock)
            {
                if (resetHandler != null)
                    resetHandler(this, new EventArgs());
            }
        }

        #endregion

        #region ScheduleActionExpired

        /// <summary>
        /// Expired follows the cancelled pattern with its own lock.
        /// </summary>
        public void AddScheduleActionExpired(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionExpiredLock)
            {
                scheduleActionExpiredHandler += handler;
            }
        }

        public void RemoveScheduleActionExpired(EventHandler<BroadcastingEventArgs> handler)
        {
            lock (scheduleActionExpiredLock)
            {
                scheduleActionExpiredHandler -= handler;
            }
        }

        private void RaiseScheduleActionExpired(ScheduleActionStopType stopType)
        {
            lock (scheduleActionExpiredLock)
            {
                if (scheduleActionExpiredHandler != null)
                    scheduleActionExpiredHandler(this, new BroadcastingEventArgs(stopType));
            }
        }

        #endregion

        #region Restarted

        /// <summary>
        /// Same lock-per-event pattern, guarded by restartedLock.
        /// </summary>
        public void AddRestarted(EventHandler<EventArgs> handler)
        {
            lock (restartedLock)
            {
                restartedHandler += handler;
            }
        }

        public void RemoveRestarted(EventHandler<EventArgs> handler)
        {
            lock (restartedLock)
            {
                restartedHandler -= handler;
            }
        }

        private void RaiseRestarted()
        {
            lock (restartedLock)
            {
                if (restartedHandler != null)
                    restartedHandler(this, new EventArgs());
            }
        }

        #endregion

        #region Start and stop actions

        /// <summary>
        /// These accessors read and write plain fields without locking. The email failure handler
        /// sets the stop action before stopping, and the stop handler reads and resets the start
        /// action.
        /// </summary>
        public ActionStartType GetStartAction()
        {
            return lastStartAction;
        }

        public void SetStartAction(ActionStartType action)
        {
            lastStartAction = action;
        }

        public ActionStopType GetStopAction()
        {
            return lastStopAction;
        }

        public void SetStopAction(ActionStopType action)
        {
            lastStopAction = action;
        }

        #endregion

        #region RaiseMonitoringStoppedEvent

        /// <summary>
        /// The order matters here. The schedule timer is stopped and open confirmation dialogs are
        /// cancelled. The start-specific handler runs next, then the base event, and then the start
        /// action is cleared. Follow-up logging and any recording or monitoring restart come last.
        /// </summary>
        protected override void RaiseMonitoringStoppedEvent(MonitoringStoppedEventArgs e)
        {
            ApplyCurrentCulture();
            StopScheduleTimer();

            // A confirmation dialog is cancelled whenever any camera action is still running, not
            // only monitoring.
            CameraAction action = CameraManager.GetCameraActions();
            if (action != CameraAction.Idle)
                DialogHelper.CancelConfirmationDialog();

            // A scheduled start goes to OnMonitoringStopped, and the listed non-scheduled starts
            // go to HandleMonitoringStopped. A start action not listed runs neither handler.
            switch (GetStartAction())
            {
                case ActionStartType.None:
                case ActionStartType.ApplicationLaunch:
                case ActionStartType.Manual:
                case ActionStartType.ApplicationRegistered:
                    HandleMonitoringStopped(e);
                    break;
                case ActionStartType.Scheduled:
                    OnMonitoringStopped(e);
                    break;
            }

            base.RaiseMonitoringStoppedEvent(e);

            // This reset comes after the switch, which still needs the value.
            // ApplicationRegistered survives a stop; any other start action becomes None.
            if (GetStartAction() != ActionStartType.ApplicationRegistered)
                SetStartAction(ActionStartType.None);

            // Only a settings change logs an extra entry. Motion detection gets the motion-stopped
            // text, and every other monitoring type gets the regular-interval text.
            if (e.Reason == MonitoringStopReason.SettingsChanged)
            {
                string message = Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection
                    ? string.Format(Strings.CameraSettingsChangedMotionDetectionStoppedMessage, Camera.Settings.DisplayName)
                    : string.Format(Strings.CameraSettingsChangedRegularIntervalActionStopped, Camera.Settings.DisplayName);
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Information)));
            }

            // The flag is cleared before acting, so the request is handled at most once. While
            // recording is still active, monitoring is restarted on a new thread only if both
            // permission checks pass. Otherwise the pending start type is applied and recording is
            // started if allowed.
            if (startRecordingAfterMonitoringStops)
            {
                startRecordingAfterMonitoringStops = false;
                if (RecordingStatus != RecordingState.Stopped)
                {
                    if (CanStartActionInternal(true, CameraAction.Monitoring) && CanStartAction(true, CameraAction.Monitoring))
                        new Thread(RestartAfterRecordingStops).Start();
                }
                else
                {
                    SetStartType(pendingStartAction);
                    StartRecordingIfAllowed(true);
                }
            }
        }

        #endregion
    }
}
