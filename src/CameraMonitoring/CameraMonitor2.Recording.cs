/*
 * Writes the camera log entries that announce a recording start, and handles the manual start,
 * resume and stop commands and the warnings shown when audio does not start with the video.
 * RaiseRecordingStartedEvent picks the wording from how the start was triggered and from the
 * reason carried by the event. It reads state set elsewhere: the start type, the stop type and the
 * audio capture status. Once its entry is written it resets the stop type to None, so the Manual
 * marker set by StopRecording lasts only until the next start. When audio capture has not started,
 * WarnIfNoAudioDevices first checks the audio service; if the service is stopped it queues a
 * notification and logs a linked error, and otherwise it logs an error only when the configured
 * audio device is missing from the system device list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DsServiceController;
using Helpers;
using MediaInputDeviceUtilities;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;

namespace CameraMonitoring
{
internal sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
{
    /// <summary>
    /// Runs once recording has begun. It refreshes the start type and writes one Information entry
    /// chosen by the start type and e.Reason. For the Manual, ApplicationLaunch and None start
    /// types it also queues StartRecording for next time. It then starts the trial limit timer when
    /// the feature check fails, clears the stop type and raises the base event. A reason with no
    /// case in the chosen branch writes no entry but still reaches this common tail.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void RaiseRecordingStartedEvent(RecordingStartedEventArgs e)
    {
        // The as cast gives null when the capture settings are not USB settings; the audio tests
        // below treat null like a camera with no audio device and report video only.
        UsbCameraCaptureSettings usbCameraCaptureSettings = (this.Settings.CaptureSettings as UsbCameraCaptureSettings);
        ApplyCurrentCulture();
        // While monitoring runs, the stored start type is overwritten from the monitoring type, so
        // a Manual or Scheduled value stored earlier is ignored: motion detection maps to
        // MotionDetection and any other monitoring type maps to RegularInterval.
        if (MonitoringStatus == MonitoringState.Started)
        {
            SetStartType(((Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection) ? ActionStartType.MotionDetection : ActionStartType.RegularInterval));
        }
        // Assigned only in the ApplicationLaunch branch.
        string logEntryAsHtmlText;
        // Assigned only in the VideoParametersChanged case of the None branch.
        string incompleteInitialization;
        // Read after the possible overwrite above, so the switch sees the refreshed value.
        ActionStartType actionStartType = GetStartType();
        switch (actionStartType)
        {
            case ActionStartType.Manual:
                // Whatever the reason, this branch queues StartRecording for next time once the
                // switch ends, even for a reason that has no case and so logs nothing.
                switch (e.Reason)
                {
                    case Cameras.RecordingStartReason.Manual:
                    case Cameras.RecordingStartReason.RecordModeChanged:
                    case Cameras.RecordingStartReason.VideoParametersChanged:
                    case Cameras.RecordingStartReason.MotionDetectionSettintChanged:
                        // These four reasons share the manual-start entry, whose wording depends
                        // on the audio state.
                        LogManualStart(usbCameraCaptureSettings);
                        break;
                    case Cameras.RecordingStartReason.MediaFolderSettingsChanged:
                        // Resource 2252 is formatted with two arguments, the camera display name
                        // and the message text; most entries in this file follow this pattern with
                        // different message strings.
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingStartedInNewMediaFolder
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.VideoSettingsChangedAtRuntime:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingStartedWithNewlyAppliedChanges
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.CameraReconnected:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingWasContinuedInNewFile
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.ResolutionChanged:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingStartedWithNewlyAppliedChanges
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.AudioSettingsChanged:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.Video_recording_with_audio_was_started), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.VideoFileSaveTimeInMinutesChanged:
                        LogRecordingStartedWithNewSettings(usbCameraCaptureSettings);
                        break;
                }
                AddActionToStartNextTime(CameraAction.StartRecording);
                break;
            case ActionStartType.MotionDetection:
                // For both automatic start types, a change of the file save time gets the
                // new-settings entry, and any other reason is logged as an ordinary motion or
                // interval start.
                if (e.Reason == Cameras.RecordingStartReason.VideoFileSaveTimeInMinutesChanged)
                {
                    LogRecordingStartedWithNewSettings(usbCameraCaptureSettings);
                }
                else
                {
                    LogMotionRecordingStarted(usbCameraCaptureSettings);
                }
                break;
            case ActionStartType.RegularInterval:
                if (e.Reason == Cameras.RecordingStartReason.VideoFileSaveTimeInMinutesChanged)
                {
                    LogRecordingStartedWithNewSettings(usbCameraCaptureSettings);
                }
                else
                {
                    LogIntervalRecordingStarted(usbCameraCaptureSettings);
                }
                break;
            case ActionStartType.Scheduled:
                // AudioSettingsChanged has no case here, so a scheduled start with that reason
                // writes no entry.
                switch (e.Reason)
                {
                    case Cameras.RecordingStartReason.MediaFolderSettingsChanged:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.ScheduleVideoRecordingStartedInNewMediaFolder
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.CameraReconnected:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingWasContinuedInNewFile
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.VideoFileSaveTimeInMinutesChanged:
                        LogRecordingStartedWithNewSettings(usbCameraCaptureSettings);
                        break;
                    case Cameras.RecordingStartReason.VideoSettingsChangedAtRuntime:
                    case Cameras.RecordingStartReason.ResolutionChanged:
                        // This message resource takes only the display name, so the format has a
                        // single argument.
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.ScheduleRecordingStarted_ResolutionChanged, new object[]
                        {
                            Camera.Settings.DisplayName
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.VideoParametersChanged:
                    case Cameras.RecordingStartReason.MotionDetectionSettintChanged:
                        // Produces the same three entries as LogScheduledStart, written inline:
                        // with no settings object or an empty audio name the scheduled video entry
                        // is written; if audio has not started the device check runs first and the
                        // without-audio entry follows; otherwise the with-audio entry is written.
                        if (usbCameraCaptureSettings == null || string.IsNullOrEmpty(usbCameraCaptureSettings.AudioDeviceSettings.Name))
                        {
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.ScheduledVideoRecordingWasStarted), LogEntryType.Information)));
                        }
                        else if (AudioCaptureStatus != CaptureState.Started)
                        {
                            WarnIfNoAudioDevices();
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_ScheduledVideoRecordingWasStartedWithoutAudio), LogEntryType.Information)));
                        }
                        else
                        {
                            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithAudio), LogEntryType.Information)));
                        }
                        break;
                    case Cameras.RecordingStartReason.Manual:
                    case Cameras.RecordingStartReason.RecordModeChanged:
                        // The stop type still holds the value from the stop before this start,
                        // because it is cleared only at the end of this method; it selects the
                        // wording after a preview failure, a capture settings change or a rename.
                        switch (GetStopType())
                        {
                            case ActionStopType.PreviewFailure:
                                // Resource 2822 takes three arguments: the display name and two
                                // message parts.
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2822), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.CameraWasConnected,
                                    StringResource.Strings.ScheduledVideoRecordingWasStarted
                                }), LogEntryType.Information)));
                                break;
                            case ActionStopType.CaptureSettingsChanged:
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.ScheduleVideoRecordingStartedWithNewChanges
                                }), LogEntryType.Information)));
                                break;
                            case ActionStopType.CameraDisplayNameChanged:
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.ScheduleVideoRecordingStartedInRenamedFolder
                                }), LogEntryType.Information)));
                                break;
                            default:
                                // In this method only a plain scheduled start sets
                                // captureRestartPending and calls RaiseStarted; the restart cases
                                // above only write their entries.
                                captureRestartPending = true;
                                LogScheduledStart(usbCameraCaptureSettings);
                                RaiseStarted();
                                break;
                        }
                        break;
                }
                break;
            case ActionStartType.ApplicationLaunch:
                AddActionToStartNextTime(CameraAction.StartRecording);
                // For an IP camera the cast on entry gave null, and the short-circuit keeps
                // HasNoAudioDevice from receiving it.
                if (IsIpCamera() || HasNoAudioDevice(usbCameraCaptureSettings))
                {
                    // All three branches build the entry through BuildPreviouslyRunningMessage and
                    // differ only in the action text: plain video, video with audio, or video
                    // without audio after the device check.
                    logEntryAsHtmlText = BuildPreviouslyRunningMessage(StringResource.Strings.VideoRecordingWasStarted);
                }
                else if (AudioCaptureStatus == CaptureState.Started)
                {
                    logEntryAsHtmlText = BuildPreviouslyRunningMessage(StringResource.Strings.Video_recording_with_audio_was_started);
                }
                else
                {
                    WarnIfNoAudioDevices();
                    logEntryAsHtmlText = BuildPreviouslyRunningMessage(StringResource.Strings.CameraManager_VideoRecordingWasStartedWithoutAudio);
                }
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logEntryAsHtmlText, LogEntryType.Information)));
                break;
            case ActionStartType.ApplicationRegistered:
                // A start after registration writes the plain started entry whatever the reason,
                // and unlike Manual, ApplicationLaunch and None it queues nothing for next time.
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                {
                    Camera.Settings.DisplayName,
                    StringResource.Strings.VideoRecordingWasStarted
                }), LogEntryType.Information)));
                break;
            case ActionStartType.None:
                // Queued before the reason switch, so this happens for every reason.
                // AudioSettingsChanged, VideoFileSaveTimeInMinutesChanged and
                // MotionDetectionSettintChanged have no case below, so they log nothing.
                AddActionToStartNextTime(CameraAction.StartRecording);
                switch (e.Reason)
                {
                    case Cameras.RecordingStartReason.VideoParametersChanged:
                        // A null settings object (for example an IP camera) or an empty audio
                        // device name counts as video-only; otherwise the entry says whether audio
                        // capture started, and the audio check runs only when it did not.
                        if (usbCameraCaptureSettings == null || string.IsNullOrEmpty(usbCameraCaptureSettings.AudioDeviceSettings.Name))
                        {
                            incompleteInitialization = string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingWasStarted);
                        }
                        else if (AudioCaptureStatus != CaptureState.Started)
                        {
                            WarnIfNoAudioDevices();
                            incompleteInitialization = string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithoutAudio);
                        }
                        else
                        {
                            incompleteInitialization = string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithAudio);
                        }
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(incompleteInitialization, LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.MediaFolderSettingsChanged:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.RecordingStartAfterMediaFolderChange
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.VideoSettingsChangedAtRuntime:
                    case Cameras.RecordingStartReason.ResolutionChanged:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingStartedWithNewlyAppliedChanges
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.CameraReconnected:
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                        {
                            Camera.Settings.DisplayName,
                            StringResource.Strings.VideoRecordingWasContinuedInNewFile
                        }), LogEntryType.Information)));
                        break;
                    case Cameras.RecordingStartReason.Manual:
                    case Cameras.RecordingStartReason.RecordModeChanged:
                        // Unlike the scheduled branch there is no default here. A stop type other
                        // than the five listed writes no entry; for example, a Manual stop type
                        // left by StopRecording gives a start with no log line.
                        switch (GetStopType())
                        {
                            case ActionStopType.PreviewFailure:
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2822), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.CameraWasConnected,
                                    StringResource.Strings.VideoRecordingStarted
                                }), LogEntryType.Information)));
                                break;
                            case ActionStopType.CaptureSettingsChanged:
                            case ActionStopType.ResolutionChangedFromCameraSide:
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.VideoRecordingStartedWithNewlyAppliedChanges
                                }), LogEntryType.Information)));
                                break;
                            // None, the value left after the previous start, gets the same
                            // renamed-media-folder wording as a display name change.
                            case ActionStopType.None:
                            case ActionStopType.CameraDisplayNameChanged:
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
                                {
                                    Camera.Settings.DisplayName,
                                    StringResource.Strings.VideoRecordingStartedInRenamedMediaFolder
                                }), LogEntryType.Information)));
                                break;
                        }
                        break;
                }
                break;
        }
        // The feature check runs after every start type, so without the feature each recording
        // start, whatever triggered it, calls StartTrialLimitTimer.
        if (!IsFeatureEnabled())
        {
            StartTrialLimitTimer();
        }
        // Cleared after the entry is written and before the base event is raised, so base handlers
        // and the next start see None instead of the reason for the last stop.
        SetStopType(ActionStopType.None);
        base.RaiseRecordingStartedEvent(e);
    }

        /// <summary>
        /// Formats resource 2220 with three arguments: the display name, the previously-running
        /// text and the given action text. Only the ApplicationLaunch branch calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildPreviouslyRunningMessage(string actionText) => string.Format(Resources2.StringLookup.GetString(2220), Camera.Settings.DisplayName, StringResource.Strings.PreviouslyRunningAction, actionText);

        /// <summary>
        /// True only for IP camera capture settings; USB or any other settings type gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsIpCamera() => Camera.Settings.CaptureSettings is IPCameraCaptureSettings;

        /// <summary>
        /// Throws if captureSettings is null; callers must check IsIpCamera first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasNoAudioDevice(UsbCameraCaptureSettings captureSettings) => string.IsNullOrEmpty(captureSettings.AudioDeviceSettings.Name);
  
    /// <summary>
    /// For a camera marked Disabled through the decorator, this shows the purchase reminder and
    /// starts nothing. Otherwise it clears autoStartSuppressed and then requests the start with
    /// true and the Manual start type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StartRecording()
    {
        // The settings are cast through object to CameraSettingsDecor; a direct cast like this
        // throws if the settings are of another type.
        if (((CameraSettingsDecor)(object)this.Settings).Disabled)
        {
            DialogHelper.ShowPurchaseReminder(PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
            return;
        }
        autoStartSuppressed = false;
        StartActionWithConfirmation(true, ActionStartType.Manual);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopRecording()
    {
        // Set before the base call so this stop is recorded as Manual; RaiseRecordingStartedEvent
        // reads it on the next start and then resets it to None.
        SetStopType(ActionStopType.Manual);
        base.StopRecording();
    }

    /// <summary>
    /// Differs from StartRecording in three ways: a disabled camera returns with no reminder,
    /// autoStartSuppressed is left unchanged, and false is passed in place of true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResumeRecording()
    {
        if (((CameraSettingsDecor)(object)this.Settings).Disabled)
        {
            return;
        }
        StartActionWithConfirmation(false, ActionStartType.Manual);
    }

    /// <summary>
    /// Writes one of three manual-start entries and returns after it. Video only is written when
    /// there is no USB settings object or no audio device name. Without audio is written, after the
    /// device check, when audio capture has not started. With audio is written otherwise.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LogManualStart(UsbCameraCaptureSettings captureSettings)
    {
        if (captureSettings == null || string.IsNullOrEmpty(captureSettings.AudioDeviceSettings.Name))
        {
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingWasStartedManually), LogEntryType.Information)));
            return;
        }
        if (AudioCaptureStatus != CaptureState.Started)
        {
            WarnIfNoAudioDevices();
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithoutAudio), LogEntryType.Information)));
            return;
        }
        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWithAudioWasStarted), LogEntryType.Information)));
    }
 
    /// <summary>
    /// Runs the same audio test as LogManualStart with scheduled wording. The with-audio case uses
    /// the general with-audio message, not a scheduled one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LogScheduledStart(UsbCameraCaptureSettings captureSettings)
    {
        if (captureSettings == null || string.IsNullOrEmpty(captureSettings.AudioDeviceSettings.Name))
        {
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.ScheduledVideoRecordingWasStarted), LogEntryType.Information)));
        }
        else
        {
            if (AudioCaptureStatus == CaptureState.Started)
            {
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithAudio), LogEntryType.Information)));
            }
            else
            {
                WarnIfNoAudioDevices();
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_ScheduledVideoRecordingWasStartedWithoutAudio), LogEntryType.Information)));
            }
        }
    }

    /// <summary>
    /// Accounts for a missing audio track. A stopped audio service is reported by
    /// NotifyIfAudioServiceStopped and ends the check. Otherwise an Error entry with an
    /// audio-device link is written only when no system audio device matches the configured name.
    /// Every caller reaches this method only after finding a USB settings object with a non-empty
    /// audio device name, and the lambda below reads that name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WarnIfNoAudioDevices()
    {
        if (NotifyIfAudioServiceStopped())
        {
            return;
        }
        IUsbCameraCaptureSettings usbSettings = this.Settings.CaptureSettings as IUsbCameraCaptureSettings;
        IList<DeviceInfo> systemAudioDevices = AudioVideoMapper.GetSystemAudioDevices();
        // A device matches when its friendly name or its display name equals the configured name
        // exactly, using case-sensitive ordinal string equality; an empty device list matches
        // nothing and leads to the error entry.
        if (systemAudioDevices.Any<DeviceInfo>((DeviceInfo i) => i.FriendlyName == usbSettings.AudioDeviceSettings.Name || i.DisplayName == usbSettings.AudioDeviceSettings.Name))
        {
            return;
        }
        // Uses the two-argument resource 2252 with the display name; the link text read next is a
        // separate string passed alongside the message.
        string incompleteInitialization = string.Format(CultureInfo.InvariantCulture, Resources2.StringLookup.GetString(2252), Camera.Settings.DisplayName, StringResource.Strings.AudioCapturingDidNotStartPleaseEnableAudioDevice);
        string text = StringResource.Strings.Audio_Device_Disabled_LinkText;
        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(incompleteInitialization, LogEntryType.Error, new LinkInfo[]
        {
            CreateLinkInfo(incompleteInitialization, text, new LogLinks.AudioDeviceLinkCommand(), null)
        })));
    }

    /// <summary>
    /// Creates a new ServiceController for every check, and both IsAudioServiceRunning and
    /// NotifyIfAudioServiceStopped go through here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsAudioServiceStopped() => new ServiceController().IsStopped(ServiceType.Audio);

    /// <summary>
    /// Does nothing and returns false while the audio service is not stopped. When it is stopped it
    /// queues a notification built from resource 4436, then writes an Error camera entry from
    /// resource 2822 that links to the audio services command. The true result tells
    /// WarnIfNoAudioDevices to skip the device search.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool NotifyIfAudioServiceStopped()
    {
        if (IsAudioServiceStopped())
        {
            string incompleteInitialization;
            // Resource 4436 gets four arguments. The newline puts the enable hint on its own line,
            // and PadLeft(52) pads that hint with spaces on the left to a total width of 52. A
            // 20-character hint gains 32 leading spaces; a hint of 52 or more characters is
            // unchanged.
            incompleteInitialization = string.Format(CultureInfo.InvariantCulture, Resources2.StringLookup.GetString(4436), new object[]
            {
                StringResource.Strings.CameraManager_VideoRecordingWasStartedWithoutAudio,
                StringResource.Strings.CameraManager_WindowsAudioServicesAreNotRunning,
                Environment.NewLine,
                StringResource.Strings.EnableAudioServiceMessage.PadLeft(52)
            });
            NotificationManager.QueueNotification(CreateAudioServiceStoppedNotification(incompleteInitialization));

            // The local is reassigned only after the notification has been queued, so the
            // notification keeps the first text and the log entry gets its own three-part text.
            incompleteInitialization = string.Format(CultureInfo.InvariantCulture, Resources2.StringLookup.GetString(2822), Camera.Settings.DisplayName, StringResource.Strings.AudioCapturingDidNotStart, StringResource.Strings.PleaseEnableWindowsAudioServices);
            string text = StringResource.Strings.CameraManager_WindowsAudioServices;
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(incompleteInitialization, LogEntryType.Error, new LinkInfo[]
            {
                CreateLinkInfo(incompleteInitialization, text, new LogLinks.AudioServicesLinkCommand(), null)
            })));
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a Warning-category notification whose message is an Error-type hyperlinked entry,
    /// with the link placed on the enable-audio-service text. The constructor receives
    /// IsAudioServiceRunning as a callback that takes the notification.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private AudioServiceStoppedNotification CreateAudioServiceStoppedNotification(string message)
    {
        return new AudioServiceStoppedNotification(IsAudioServiceRunning)
        {
            Category = NotificationCategory.Warning,
            Message = LogEntries.LogEntryFactory.CreateHyperlinkedEntry(message, LogEntryType.Error, new LinkInfo[]
            {
                CreateLinkInfo(message, StringResource.Strings.EnableAudioServiceMessage, new LogLinks.AudioServicesLinkCommand(), null)
            })
        };
    }

    /// <summary>
    /// Ignores the notification argument and returns the negation of a new stopped check, so each
    /// call reflects the service state at the moment it runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsAudioServiceRunning(Notification notification) => !CameraMonitor2.IsAudioServiceStopped();
}
}
