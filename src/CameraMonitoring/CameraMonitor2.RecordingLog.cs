/*
 * Builds and raises event-log entries for a camera monitor's recording starts and stops, as part
 * of the CameraMonitor2 class. Each method formats a message from a format string looked up by
 * numeric id, the camera's display name and localized resource strings. It wraps the message in a
 * log entry and hands it to RaiseWriteLogEntryEvent. Start messages depend on AudioCaptureStatus
 * and the audio device settings. Stop messages are chosen first by GetStopType() and, when that is
 * None, by the recorder's stop reason. When a saved file name is present, the entry carries a link
 * to that file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using App.Commands.FileAccessCheck;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using AppEventLog;
using Recordings;
using Resources2;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
    {
        #region Private Methods...

        /// <summary>
        /// Picks between two start messages after a restart with new settings. The with-audio
        /// message is used only when audio capture is running and the new settings are not muted;
        /// otherwise the without-audio message is used. Both use the same looked-up format and the
        /// camera's display name. NoInlining on this and the other methods keeps each one a
        /// separate frame in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void LogRecordingStartedWithNewSettings( IUsbCameraCaptureSettings captureSettings )
        {
            // This branch does not check captureSettings or its AudioDeviceSettings for null, so
            // callers must pass settings that carry audio device settings.
            if ((AudioCaptureStatus == CaptureState.Capturing) && !captureSettings.AudioDeviceSettings.Mute)
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(String.Format(StringLookup.GetString(0x8CC), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingStartedwithNewAudioSettingsMessage), LogEntryType.Information)));
            else
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(String.Format(StringLookup.GetString(0x8CC), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_VideoRecordingWasStartedWithoutAudioWithNewSettings), LogEntryType.Information)));
        }

        /// <summary>
        /// Logs the start of a motion-triggered recording. The second format argument is always the
        /// motion-detected text, and the third says whether audio is included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void LogMotionRecordingStarted( Cameras.Settings.UsbCameraCaptureSettings captureSettings )
        {
            // Null settings, or an audio device with no name, count as no audio configured, so the
            // plain recording-started text is used and no audio warning runs. Because ||
            // short-circuits, AudioDeviceSettings is read only when captureSettings is not null.
            if ((captureSettings == null) || String.IsNullOrEmpty( captureSettings.AudioDeviceSettings.Name ))
                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x8AC ), Camera.Settings.DisplayName, StringResource.Strings.MotionWasDetected, StringResource.Strings.ActionVideoRecordingStarted ), LogEntryType.Information ) ) );
            else if ( AudioCaptureStatus == CaptureState.Capturing )
                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( StringLookup.GetString( 0x8AC ), Camera.Settings.DisplayName, StringResource.Strings.MotionWasDetected, StringResource.Strings.CameraManager_ActionVideoRecordingsWithAudioStarted ), LogEntryType.Information ) ) );
            else
            {
                // An audio device is named but capture is not running. WarnIfNoAudioDevices runs
                // before the entry is raised, so anything it logs comes before the recording
                // message.
                WarnIfNoAudioDevices();

                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( StringLookup.GetString( 0x8AC ), Camera.Settings.DisplayName, StringResource.Strings.MotionWasDetected, StringResource.Strings.CameraManager_ActionVideoRecordingWithoutAudioStarted ), LogEntryType.Information ) ) );
            }
        }

        /// <summary>
        /// Logs the start of an interval recording with the same looked-up format as the motion
        /// message. The interval text goes where the motion text goes, and the audio wording comes
        /// from GetActionVideoRecordingMessage.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void LogIntervalRecordingStarted( Cameras.Settings.UsbCameraCaptureSettings captureSettings )
        {
            // AtNInterval is itself a format string, filled with the monitoring settings'
            // IntervalString to give the second argument of the message.
            String intervalText = String.Format( StringResource.Strings.AtNInterval, Settings.MonitoringSettings.IntervalString );
            String message = String.Format( StringLookup.GetString( 0x8AC ), Camera.Settings.DisplayName, intervalText, GetActionVideoRecordingMessage( captureSettings ) );
            var logEntry = CreateCameraLogEntry( message, LogEntryType.Information );
            RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( logEntry ) );
        }

        /// <summary>
        /// Returns the action text for a recording start, using the same three-way choice as
        /// LogMotionRecordingStarted. No settings or an unnamed device gives the plain text, a
        /// running audio capture gives the with-audio text, and any other capture state gives the
        /// without-audio text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private String GetActionVideoRecordingMessage( Cameras.Settings.UsbCameraCaptureSettings captureSettings )
        {
            if ((captureSettings == null) || String.IsNullOrEmpty(captureSettings.AudioDeviceSettings.Name))
                return StringResource.Strings.ActionVideoRecordingStarted;

            // Every state other than Capturing falls to default, so the without-audio text is the
            // fallback for all of them.
            switch ( AudioCaptureStatus )
            {
                case CaptureState.Capturing:
                    return StringResource.Strings.CameraManager_ActionVideoRecordingsWithAudioStarted;
                default:
                    // Building the message has a side effect here: a caller that only wants the
                    // text still triggers the audio-device check.
                    WarnIfNoAudioDevices();

                    return StringResource.Strings.CameraManager_ActionVideoRecordingWithoutAudioStarted;
            }
        }

        /// <summary>
        /// Writes the log entry for a stopped recording. The outer switch uses the monitor's own
        /// stop type, and only None defers to the recorder's reason in e.Reason. In most branches
        /// an empty RecordingFileFullName means a plain entry without a link. A file name instead
        /// produces an entry through CreateCameraLogEvent carrying one link, built from the
        /// message, the file name and the recording file. Stop types with no case here write
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void HandleManualRecordingStopped( RecordingStoppedEventArgs e )
        {
            String message;

            // These three values are built once before the switch and shared by every branch that
            // attaches a file link. They are created even when the chosen branch logs no link.
            // Path.GetFileName drops the directory, so a path ending in \clip.mp4 appears in the
            // message as clip.mp4.
            FileAccessCheckCommand fileAccessCheckCommand = new FileAccessCheckCommand();
            RecordingFile recordingFile = new RecordingFile( e.RecordingFileFullName );
            String fileName = Path.GetFileName( e.RecordingFileFullName );
            switch ( GetStopType() )
            {
                case ActionStopType.Manual:
                    if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xAEE ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingStoppedManually ), LogEntryType.Information ) ) );
                    else
                    {
                        message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingStoppedManually, StringResource.Strings.AndSavedAs, fileName );
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                    }
                    // After a manual stop, detection is removed from the actions to start next
                    // time.
                    RemoveActionToStartNextTime( CameraAction.Detection );
                    break;
                // The version-limit stop always writes the linked entry with the file name and the
                // limitation text. Like the manual stop, it removes detection from the next-start
                // actions.
                case ActionStopType.UnregisteredVersionLimit:
                    message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x117C ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingStoppedAndSavedAsMessage, fileName, StringResource.Strings.TrialVersionlimitationMessage );
                    RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                    RemoveActionToStartNextTime( CameraAction.Detection );
                    break;
                // Preview failure and display-name change only log. They leave the stop type and
                // the next-start actions unchanged.
                case ActionStopType.PreviewFailure:
                    if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraPreviewFailedLogMessage, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                    else
                    {
                        message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.CameraPreviewFailedLogMessage, StringResource.Strings.VideoRecordingStoppedAndSavedAsMessage, fileName );
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                    }
                    break;
                // A display-name change uses its own formats. The saved-file branch passes one
                // combined resource string, while the no-file branch passes the renamed and
                // stopped texts separately.
                case ActionStopType.CameraDisplayNameChanged:
                    if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x11A4 ), Camera.Settings.DisplayName, StringResource.Strings.MediaFolderRenamed, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                    else
                    {
                        message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x11C6 ), Camera.Settings.DisplayName, StringResource.Strings.MediaFolderWasRenamed_VideoRecordingWasStoppedAndSavedAs, fileName );
                        RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                    }
                    break;
                // None means no monitor-side stop type is set, so the recorder's own reason
                // decides the message. usbSettings is null for non-USB capture settings, and only
                // the audio cases below use it.
                case ActionStopType.None:
                    IUsbCameraCaptureSettings usbSettings = Settings.CaptureSettings as IUsbCameraCaptureSettings;
                    // Reasons not listed reach default and write nothing.
                    switch ( e.Reason )
                    {
                        // The maximum-length reason always writes a linked entry; it has no branch
                        // for an empty file name.
                        case RecordingStopReason.MaximumRecordingReached:
                            message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.OneHourVideoRecordingWasSavedAs, fileName );
                            RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            break;
                        // With a saved file, the audio-change message passes the reason, the
                        // stopped text, the and-saved-as text and the file name as separate
                        // arguments to a different looked-up format.
                        case RecordingStopReason.AudioSettingsChanged:
                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_AudioCaptureSettingsWereChanged, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            else
                            {
                                message = String.Format( StringLookup.GetString( 0x10F6 ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_AudioCaptureSettingsWereChanged, StringResource.Strings.VideoRecordingWasStopped, StringResource.Strings.AndSavedAs, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            // Audio and capture-setting changes both set the stop type to
                            // CaptureSettingsChanged after their entry is written. The other
                            // reasons leave the stop type as it is.
                            SetStopType( ActionStopType.CaptureSettingsChanged );
                            break;
                        case RecordingStopReason.CaptureSettingsChanged:
                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraSettingsWereChanged, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            else
                            {
                                message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.CameraSettingsWereChanged, StringResource.Strings.VideoRecordingStoppedAndSavedAsMessage, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            SetStopType( ActionStopType.CaptureSettingsChanged );
                            break;
                        case RecordingStopReason.RecordingSettingsChanged:
                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingSettingsWereChanged, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            else
                            {
                                message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x11E6 ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingSettingsChangesAndRecordingStoppedMessage, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            break;
                        // Resolution changes delegate to LogResolutionChanged, which builds the
                        // same two kinds of entry through CreateResolutionChangedEventArgs.
                        case RecordingStopReason.VideoResolutionChanged:
                            LogResolutionChanged( e );
                            break;
                        case RecordingStopReason.MediaFolderLocationChanged:
                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.MediaFolderLocationChanged, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            else
                            {
                                message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.MediaFolderLocationChanged, StringResource.Strings.VideoRecordingStoppedAndSavedAsMessage, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            break;
                        // The audio reasons need USB capture settings. For any other settings the
                        // method returns at once without a log entry; this skips nothing else,
                        // since the outer break is the method's last step.
                        case RecordingStopReason.AudioDeviceFailed:
                            if ( usbSettings == null )
                                return;

                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                            {
                                // RaiseAudioDeviceFailure runs before the entry in both branches.
                                // With a saved file, the message says audio capturing stopped
                                // rather than that the device failed.
                                RaiseAudioDeviceFailure();
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_AudioDeviceFailed, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            }
                            else
                            {
                                RaiseAudioDeviceFailure();
                                message = String.Format( StringLookup.GetString( 0x10F6 ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_AudioCapturingStopped, StringResource.Strings.VideoRecordingWasStopped, StringResource.Strings.AndSavedAs, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            break;
                        // This case has the same USB-only guard as the device-failure case, but
                        // raises no failure event; only the entry is written.
                        case RecordingStopReason.AudioServicesNotRunning:
                            if ( usbSettings == null )
                                return;

                            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_WindowsAudioServicesNotRunning, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) ) );
                            else
                            {
                                message = String.Format( StringLookup.GetString( 0x10F6 ), Camera.Settings.DisplayName, StringResource.Strings.CameraManager_WindowsAudioServicesNotRunning, StringResource.Strings.VideoRecordingWasStopped, StringResource.Strings.AndSavedAs, fileName );
                                RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // A stop on registration always writes a linked entry with the plain stopped and
                // saved-as texts, and changes no other state.
                case ActionStopType.ApplicationRegistered:
                    message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.VideoRecordingWasStopped, StringResource.Strings.AndSavedAs, fileName );
                    RaiseWriteLogEntryEvent( new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile ) } ) ) );
                    break;
            }
        }

        /// <summary>
        /// Raises the resolution-change entry. Building it is kept in
        /// CreateResolutionChangedEventArgs, which returns the args rather than raising them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void LogResolutionChanged( RecordingStoppedEventArgs e )
        {
            RaiseWriteLogEntryEvent( CreateResolutionChangedEventArgs( e ) );
        }

        /// <summary>
        /// With no file name, this returns early, before the file-access command and recording file
        /// are created, so those objects exist only when a link is attached. Otherwise the entry
        /// matches the linked entries built in HandleManualRecordingStopped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private WriteEventLogEventArgs CreateResolutionChangedEventArgs( RecordingStoppedEventArgs e )
        {
            if ( String.IsNullOrEmpty( e.RecordingFileFullName ) )
                return new WriteEventLogEventArgs( CreateCameraLogEntry( String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0xACE ), Camera.Settings.DisplayName, StringResource.Strings.CameraVideoResolutionWasChanged, StringResource.Strings.VideoRecordingWasStopped ), LogEntryType.Information ) );

            FileAccessCheckCommand fileAccessCheckCommand = new FileAccessCheckCommand();
            RecordingFile recordingFile = new RecordingFile( e.RecordingFileFullName );
            String fileName = Path.GetFileName( e.RecordingFileFullName );

            String message = String.Format( CultureInfo.CurrentUICulture, StringLookup.GetString( 0x10D0 ), Camera.Settings.DisplayName, StringResource.Strings.CameraVideoResolutionWasChanged, StringResource.Strings.VideoRecordingStoppedAndSavedAsMessage, fileName );
            LinkInfo mediaLink = CreateLinkInfo( message, fileName, fileAccessCheckCommand, recordingFile );
            return new WriteEventLogEventArgs( CreateCameraLogEvent( message, LogEntryType.Information, new List<LinkInfo>() { mediaLink } ) );
        }

        /// <summary>
        /// Stops diskCheckTimer only if it exists and is enabled. A missing or already stopped
        /// timer leaves nothing to do, so repeated calls have no further effect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopMonitoringIntervalCaptureAction()
        {
            if ((diskCheckTimer != null) && diskCheckTimer.Enabled)
                diskCheckTimer.Stop();
        }

        #endregion
    }
}
