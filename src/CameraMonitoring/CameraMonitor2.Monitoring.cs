/*
 * Handles the start and stop of motion-detection or at-regular-interval monitoring for one camera
 * and the end of its recordings, mostly by writing log entries. A start request goes through
 * StartMonitoring and TryStartActions, which either stops an active recording first or calls
 * ResumeMonitoring, and that in turn calls the base StartMonitoring. When monitoring starts,
 * RaiseMonitoringStartedEvent picks a message from the start action and captureStartReason, and
 * keeps or drops StartMonitoring in the list of actions to start next time.
 * HandleMonitoringStopped does the same for the stop action and then resets it to None.
 * HandleMonitoringRecordingStopped logs why a recording ended, with a link to the saved file when
 * there is one.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using AppEventLog;
using ApplicationSettings;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using Helpers;
using Media;
using SecurityMonitorPro;

namespace CameraMonitoring
{
	internal sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
	{
		/// <summary>
		/// Applies the current culture before the base event is raised and before any message is
		/// formatted. It then chooses a log entry by GetStartAction, with motion-detection or
		/// regular-interval wording in each branch. Afterwards it clears captureStartReason, so a
		/// later start with no new reason falls into the default case of the None branch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void RaiseMonitoringStartedEvent(MonitoringStartedEventArgs e)
		{
			ApplyCurrentCulture();
			base.RaiseMonitoringStartedEvent(e);
			switch (this.GetStartAction())
			{
			// A manual start is logged only when the event reason is Started, but StartMonitoring
			// is added to the next-time actions for every manual start, whatever the reason.
			case ActionStartType.Manual:
				if (e.Reason == MonitoringStartReason.Started)
				{
					WriteEventLogEventArgs logEntryArgs;
					if (base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
					{
						// The template is three resource strings joined together, then formatted
						// with the display name and the text from GetMonitoringActionsText.
						logEntryArgs = new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.MotionDectionMonitoringStartedManually + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information));
					}
					else
					{
						logEntryArgs = new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.AtRegularIntervalMonitoringStartedManually + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information));
					}
					base.RaiseWriteLogEntryEvent(logEntryArgs);
				}
				this.AddActionToStartNextTime(CameraAction.StartMonitoring);
				break;
			case ActionStartType.Scheduled:
				// Scheduled monitoring is marked started before any other work so scheduled logic
				// sees it as running.
				this.scheduledMonitoringStarted = true;
				// Runs after scheduledMonitoringStarted is set and before the start is logged.
				this.RaisePaused();
				if (base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.ScheduleMotionDectedMonitoringStarted + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information)));
				}
				else
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.ScheduleAtRegularIntervalMonitoring + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information)));
				}
				break;
			// A start at application launch keeps StartMonitoring in the next-time actions. The
			// message is nested: the inner template is filled with PreviouslyRunningAction and the
			// actions text, and the outer lookup template is filled with the display name and that
			// inner text.
			case ActionStartType.ApplicationLaunch:
			{
				this.AddActionToStartNextTime(CameraAction.StartMonitoring);
				if (base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
					{
						base.Camera.Settings.DisplayName,
						string.Format(CultureInfo.CurrentUICulture, SecurityMonitorPro.StringResource.Strings.MotionDetectedMonitoringWasStarted + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, new object[]
						{
							SecurityMonitorPro.StringResource.Strings.PreviouslyRunningAction,
							GetMonitoringActionsText(base.Camera.Settings)
						})
					}), LogEntryType.Information)));
				}
				else
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), new object[]
					{
						base.Camera.Settings.DisplayName,
						string.Format(CultureInfo.CurrentUICulture, SecurityMonitorPro.StringResource.Strings.AtRefularIntervalMonitoringWasStarted + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, new object[]
						{
							SecurityMonitorPro.StringResource.Strings.PreviouslyRunningAction,
							GetMonitoringActionsText(base.Camera.Settings)
						})
					}), LogEntryType.Information)));
				}
				break;
			}
			// With no start action, the message depends on captureStartReason.
			// RestoringAfterDisabled and AfterShutdown log the restarted-with-new-changes text,
			// and SettingsChanged and ApplicationStart log the was-started text. Any other reason
			// logs only when the event reason is VideoResolutionRestored.
			case ActionStartType.None:
				switch (this.captureStartReason)
				{
				case CaptureStartReason.RestoringAfterDisabled:
					this.LogRestartWithNewChanges();
					break;
				case CaptureStartReason.SettingsChanged:
				case CaptureStartReason.ApplicationStart:
				{
					if (base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
					{
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.MotionDetectedMonitoringWasStarted + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information)));
					}
					else
					{
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.AtRefularIntervalMonitoringWasStarted + Resources2.StringLookup.GetString(4236) + SecurityMonitorPro.StringResource.Strings.ActionWillBePerformed, base.Camera.Settings.DisplayName, GetMonitoringActionsText(base.Camera.Settings)), LogEntryType.Information)));
					}
					break;
				}
				case CaptureStartReason.AfterShutdown:
					this.LogRestartWithNewChanges();
					break;
				default:
					if (e.Reason == MonitoringStartReason.VideoResolutionRestored)
					{
						this.LogRestartWithNewChanges();
					}
					break;
				}
				break;
			// This is the second half of the registration restart set up by the
			// ApplicationRegistered branch of HandleMonitoringStopped. It logs the restart and
			// resets the start action to None, so a later start is not taken as another
			// registration restart.
			case ActionStartType.ApplicationRegistered:
			{
				base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.MonitoringActionWasStarted), LogEntryType.Information)));
				ActionStartType aStartTypeOnLaunch = ActionStartType.None;
				this.SetStartAction(aStartTypeOnLaunch);
				break;
			}
			}
			this.captureStartReason = CaptureStartReason.None;
			// The timer starts only when IsFeatureEnabled returns false, and this happens after
			// every start branch.
			if (!IsFeatureEnabled())
			{
				this.StartTimer();
			}
		}

		/// <summary>
		/// Writes one informational entry whose wording depends on the monitoring type, formatted
		/// with the camera display name only.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void LogRestartWithNewChanges()
		{
			WriteEventLogEventArgs e;
			if (base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
			{
				e = new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.MotionDetectionMonitoringStartedWithNewChangesMessage, base.Camera.Settings.DisplayName), LogEntryType.Information));
			}
			else
			{
				e = new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(SecurityMonitorPro.StringResource.Strings.AtRegualIntervalActionRestartedWithNewChangesMessage, base.Camera.Settings.DisplayName), LogEntryType.Information));
			}
			base.RaiseWriteLogEntryEvent(e);
		}

		/// <summary>
		/// A camera whose settings are flagged Disabled shows a purchase reminder and never reaches
		/// TryStartActions. Settings must be a CameraSettingsDecor, or the cast throws
		/// InvalidCastException. Otherwise it clears isScheduleActive and runs an interactive start
		/// marked Manual, so dialogs and error messages may appear.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void StartMonitoring()
		{
			if (((CameraSettingsDecor)this.Settings).Disabled)
			{
				DialogHelper.ShowPurchaseReminder(PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
				return;
			}
			this.isScheduleActive = false;
			this.TryStartActions(true, ActionStartType.Manual);
		}

		/// <summary>
		/// Records the stop action as Manual before the base stop runs. The Manual branch of
		/// HandleMonitoringStopped reads it to log the stop and to drop StartMonitoring from the
		/// next-time actions.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void StopMonitoring()
		{
			this.SetStopAction(ActionStopType.Manual);
			this.retryCount = 1;
			base.StopMonitoring();
		}

		/// <summary>
		/// Builds the folder, permission and settings-tab helpers for RecordingFolder up front,
		/// even though only the folder and disk-space branches pass them on. It then acts on
		/// GetStopAction. The stop action is reset to None after every branch, so one stop's reason
		/// does not carry over into the next.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleMonitoringStopped(MonitoringStoppedEventArgs e)
		{
			RecordingSupport.FolderOpenAction folderOpenAction = new RecordingSupport.FolderOpenAction();
			Storage.ChangePermissionsCommand changePermissionsCommand = new Storage.ChangePermissionsCommand();
			Logging.SettingsTabCommandArgs settingsTabCommandArgs = new Logging.SettingsTabCommandArgs(SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.VideoAndPhoto, true, this.Settings.RecordingFolder);
			ChangePermissionsArgs changePermissionsArgs = new ChangePermissionsArgs(this.Settings.RecordingFolder);
			switch (this.GetStopAction())
			{
			case ActionStopType.Manual:
			{
				var logInfo = this.CreateCameraLogEntry(this.BuildStoppedMessage(), LogEntryType.Information);
				base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(logInfo));
				this.RemoveActionToStartNextTime(CameraAction.StartMonitoring);
				break;
			}
			// A stop at the unregistered-version limit writes no log entry. It only makes sure
			// monitoring is not restarted next time.
			case ActionStopType.UnregisteredVersionLimit:
				this.RemoveActionToStartNextTime(CameraAction.StartMonitoring);
				break;
			// For the network-location and access-denied cases, StartMonitoring is left in the
			// next-time actions. Only the manual, version-limit and media-folder disk-space stops
			// remove it.
			case ActionStopType.NetworkLocationNotAccessable:
				this.NotifyMediaFolderUnavailable();
				break;
			case ActionStopType.AccessDeniedToMediaFolder:
				this.HandleMediaFolderAccessDenied(folderOpenAction, settingsTabCommandArgs, changePermissionsCommand, changePermissionsArgs);
				break;
			case ActionStopType.AccessDeniedToTempWorkingFolder:
				this.HandleTempFolderAccessDenied(folderOpenAction, changePermissionsCommand);
				break;
			// Low disk space on the media folder removes the next-time start before the handler
			// runs. Low disk space on the temporary folder does not remove it.
			case ActionStopType.LowDiscSpaceForMediaFolder:
				this.RemoveActionToStartNextTime(CameraAction.StartMonitoring);
				this.HandleRecordingDiskFull(folderOpenAction, settingsTabCommandArgs);
				break;
			case ActionStopType.LowDiscSpaceForTemporaryWorkingFolder:
				this.HandleTempFolderDiskFull(folderOpenAction);
				break;
			// After registration, the stop is logged and the start action is set to
			// ApplicationRegistered. The camera's StartMonitoring then runs on a new thread, so
			// this handler returns without waiting for the start. The matching start branch later
			// logs the restart and resets the start action.
			case ActionStopType.ApplicationRegistered:
			{
				base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2252), base.Camera.Settings.DisplayName, Resources2.StringLookup.GetString(4242)), LogEntryType.Information)));
				ActionStartType aStartTypeOnLaunch = ActionStartType.ApplicationRegistered;
				this.SetStartAction(aStartTypeOnLaunch);
				Thread thread = new Thread(base.Camera.StartMonitoring);
				thread.Start();
				break;
			}
			// With no stop action, only a CameraResolutionChanged reason is logged. The two
			// conditions differ only in the monitoring type, so at most one entry is written.
			case ActionStopType.None:
			{
				if (e.Reason == MonitoringStopReason.CameraResolutionChanged && this.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.CameraResoutionChanged_MotionDetectionMonitoringActionWereStopped), LogEntryType.Information)));
				}
				if (e.Reason == MonitoringStopReason.CameraResolutionChanged && this.Settings.MonitoringSettings.MonitoringType != MonitoringType.MotionDetection)
				{
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2252), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.CameraVideoResolutionWasChanged_RegularIntervalActionsWereStopped), LogEntryType.Information)));
				}
				break;
			}
			}
			ActionStopType actionStopType = ActionStopType.None;
			this.SetStopAction(actionStopType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string BuildStoppedMessage()
		{
			string text = this.IsMotionDetectionMode() ? SecurityMonitorPro.StringResource.Strings.MotionDetectionMonitoringStopped : SecurityMonitorPro.StringResource.Strings.AtRegularIntervalMonitoringStoppedManually;
			return string.Format(Resources2.StringLookup.GetString(2252), base.Camera.Settings.DisplayName, text);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsMotionDetectionMode()
		{
			return base.Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection;
		}

		/// <summary>
		/// Logs the end of a recording according to GetStopType. Other stop types write nothing.
		/// When the event carries a file path, the entry is built with CreateCameraLogEvent and
		/// holds one link from CreateLinkInfo for the file name. Otherwise it is a plain entry.
		/// Path.GetFileName returns null for a null path, and those cases take the plain branch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleMonitoringRecordingStopped(RecordingStoppedEventArgs e)
		{
			App.Commands.FileAccessCheck.FileAccessCheckCommand fileAccessCheckCommand = new App.Commands.FileAccessCheck.FileAccessCheckCommand();
			Recordings.RecordingFile recordingFile = new Recordings.RecordingFile(e.RecordingFileFullName);
			string fileName = Path.GetFileName(e.RecordingFileFullName);
			switch (this.GetStopType())
			{
			case ActionStopType.CameraDisplayNameChanged:
				// A renamed media folder is logged with the saved file name when a path is
				// present, and with only the stopped wording when it is not.
				if (!string.IsNullOrWhiteSpace(e.RecordingFileFullName))
				{
					string message = string.Format(Resources2.StringLookup.GetString(4304), new object[]
					{
						base.Camera.Settings.DisplayName,
						SecurityMonitorPro.StringResource.Strings.MediaFolderRenamed,
						SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingStoppedAndSavedAsMessage,
						fileName
					});
					LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
					List<LinkInfo> links = new List<LinkInfo>
					{
						link
					};
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
					return;
				}
				base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2766), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.MediaFolderRenamed, SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped), LogEntryType.Information)));
				return;
			case ActionStopType.None:
			{
				// The as cast yields null for capture settings that are not USB. The two audio
				// cases below then return without logging anything.
				IUsbCameraCaptureSettings usbCameraCaptureSettings = this.Settings.CaptureSettings as IUsbCameraCaptureSettings;
				switch (e.Reason)
				{
				case RecordingStopReason.MediaFolderLocationChanged:
					// Same pattern as the rename case, with the folder-location-changed wording.
					if (!string.IsNullOrWhiteSpace(e.RecordingFileFullName))
					{
						string message = string.Format(Resources2.StringLookup.GetString(4304), new object[]
						{
							base.Camera.Settings.DisplayName,
							SecurityMonitorPro.StringResource.Strings.MediaFolderLocationChanged,
							SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingStoppedAndSavedAsMessage,
							fileName
						});
						LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
						List<LinkInfo> links = new List<LinkInfo>
						{
							link
						};
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
						return;
					}
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2766), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.MediaFolderLocationChanged, SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped), LogEntryType.Information)));
					return;
				case RecordingStopReason.AudioCaptureSettingsChanged:
					// Audio settings changes use the five-argument template, where the saved-as
					// wording is its own argument and the file name comes last.
					if (!string.IsNullOrWhiteSpace(e.RecordingFileFullName))
					{
						string message = string.Format(Resources2.StringLookup.GetString(4342), new object[]
						{
							base.Camera.Settings.DisplayName,
							SecurityMonitorPro.StringResource.Strings.CameraManager_AudioCaptureSettingsWereChanged,
							SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped,
							SecurityMonitorPro.StringResource.Strings.AndSavedAs,
							fileName
						});
						LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
						List<LinkInfo> links = new List<LinkInfo>
						{
							link
						};
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
						return;
					}
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2766), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.CameraManager_AudioCaptureSettingsWereChanged, SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped), LogEntryType.Information)));
					return;
				// The audio-failure notification is raised whether or not a file was saved. The
				// log text also differs: the file-less entry says the device failed, and the
				// saved-file entry says audio capturing stopped.
				case RecordingStopReason.AudioDeviceFailed:
					if (usbCameraCaptureSettings == null)
					{
						return;
					}
					if (string.IsNullOrEmpty(e.RecordingFileFullName))
					{
						this.RaiseAudioDeviceFailure();
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2766), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.CameraManager_AudioDeviceFailed, SecurityMonitorPro.StringResource.Strings.VideoRecordingWasStopped), LogEntryType.Information)));
						return;
					}
					this.RaiseAudioDeviceFailure();
					{
						string message = string.Format(Resources2.StringLookup.GetString(4342), new object[]
						{
							base.Camera.Settings.DisplayName,
							SecurityMonitorPro.StringResource.Strings.CameraManager_AudioCapturingStopped,
							SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped,
							SecurityMonitorPro.StringResource.Strings.AndSavedAs,
							fileName
						});
						LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
						List<LinkInfo> links = new List<LinkInfo>
						{
							link
						};
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
						return;
					}
				// Unlike the device-failure case, this raises no failure notification and only
				// logs that the Windows audio services are not running.
				case RecordingStopReason.WindowsAudioServicesNotRunning:
					usbCameraCaptureSettings = (this.Settings.CaptureSettings as IUsbCameraCaptureSettings);
					if (usbCameraCaptureSettings == null)
					{
						return;
					}
					if (string.IsNullOrEmpty(e.RecordingFileFullName))
					{
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2766), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.CameraManager_WindowsAudioServicesNotRunning, SecurityMonitorPro.StringResource.Strings.VideoRecordingWasStopped), LogEntryType.Information)));
						return;
					}
					{
						string message = string.Format(Resources2.StringLookup.GetString(4342), new object[]
						{
							base.Camera.Settings.DisplayName,
							SecurityMonitorPro.StringResource.Strings.CameraManager_WindowsAudioServicesNotRunning,
							SecurityMonitorPro.StringResource.Strings.VideoRecordingWasStopped,
							SecurityMonitorPro.StringResource.Strings.AndSavedAs,
							fileName
						});
						LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
						List<LinkInfo> links = new List<LinkInfo>
						{
							link
						};
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
						return;
					}
				// Any other reason uses separate templates: one with the saved file name and a
				// link, one with only the stopped wording.
				default:
					if (!string.IsNullOrWhiteSpace(e.RecordingFileFullName))
					{
						string message = string.Format(Resources2.StringLookup.GetString(2822), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingStoppedAndSavedAsMessage, fileName);
						LinkInfo link = CreateLinkInfo(message, fileName, fileAccessCheckCommand, recordingFile);
						List<LinkInfo> links = new List<LinkInfo>
						{
							link
						};
						base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(message, LogEntryType.Information, links)));
						return;
					}
					base.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEntry(string.Format(Resources2.StringLookup.GetString(2798), base.Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.ActionVideoRecordingWasStopped), LogEntryType.Information)));
					return;
				}
			}
			}
		}

		/// <summary>
		/// Synchronized makes calls lock on this instance, so two resumes on one camera cannot
		/// overlap. CanStartActionInternal runs first, and if it fails, CanStartAction is not
		/// evaluated. Either failure returns without starting. Otherwise the start type is cleared
		/// to None and the base StartMonitoring runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private void ResumeMonitoring(bool showErrorMsg)
		{
			if (!this.CanStartActionInternal(showErrorMsg, CameraAction.StartMonitoring) || !this.CanStartAction(showErrorMsg, CameraAction.StartMonitoring))
			{
				return;
			}
			this.SetStartType(ActionStartType.None);
			base.StartMonitoring();
		}

		/// <summary>
		/// Does nothing when the schedule timer was never created or is already stopped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StopScheduleTimer()
		{
			if (this.scheduleTimer != null && this.scheduleTimer.Enabled)
			{
				this.scheduleTimer.Stop();
			}
		}

		/// <summary>
		/// The flag e means an interactive start: it controls the confirmation dialog, the trial
		/// and start checks, and whether ResumeMonitoring shows error messages. The first branch
		/// covers an active recording, meaning one that has Started, or is Starting while
		/// monitoring is Stopped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void TryStartActions(bool e, ActionStartType startType)
		{
			if (base.RecordingStatus == RecordingState.Started || (base.RecordingStatus == RecordingState.Starting && base.MonitoringStatus == MonitoringState.Stopped))
			{
				// Any answer other than Yes cancels the start and leaves the recording running.
				if (e && DialogHelper.ShowConfirmationDialog(SecurityMonitorPro.StringResource.Strings.RecordingInProgressForCameraMessage + Environment.NewLine + base.Camera.Settings.DisplayName + Environment.NewLine + Environment.NewLine + SecurityMonitorPro.StringResource.Strings.StopOtherActionAndStartMonitoringQuestion, SecurityMonitorPro.StringResource.Strings.ActionsRunningForCameraMsgTitle, MessageBoxIcon.Asterisk, ConfirmationDialogType.No).GetDialogResult() != DialogResult.Yes)
				{
					return;
				}
				if (e)
				{
					// Returns when IsActionLimitedInTrial is false. Then both start checks must
					// pass, with messages shown.
					if (!IsActionLimitedInTrial())
					{
						return;
					}
					if (!this.CanStartActionInternal(true, CameraAction.StartMonitoring) || !this.CanStartAction(true, CameraAction.StartMonitoring))
					{
						return;
					}
				}
				// The recording state is checked again because it can change while the dialog is
				// open. If a recording is still active, the start action is stored,
				// startMonitoringAfterRecordingStops is set, and the recording is stopped instead
				// of monitoring being started here.
				if (base.RecordingStatus == RecordingState.Started || (base.RecordingStatus == RecordingState.Starting && base.MonitoringStatus == MonitoringState.Stopped))
				{
					this.startMonitoringAfterRecordingStops = true;
					this.SetStartAction(startType);
					base.StopRecording();
					return;
				}
				// If the recording ended but capture is running, monitoring starts right away.
				if (base.CaptureStatus == CaptureState.Started)
				{
					this.SetStartAction(startType);
					this.ResumeMonitoring(e);
					return;
				}
				// If capture is not running either, nothing starts now. A non-scheduled start is
				// kept for next time, and StartCapturing is dropped from the next-time actions.
				if (startType != ActionStartType.Scheduled)
				{
					this.AddActionToStartNextTime(CameraAction.StartMonitoring);
				}
				this.RemoveActionToStartNextTime(CameraAction.StartCapturing);
				return;
			}
			else
			{
				// With no recording active, only an interactive start is checked by
				// IsActionLimitedInTrial. The start action is then stored and ResumeMonitoring
				// makes its own checks.
				if (e && !IsActionLimitedInTrial())
				{
					return;
				}
				this.SetStartAction(startType);
				this.ResumeMonitoring(e);
				return;
			}
		}
	}
}
