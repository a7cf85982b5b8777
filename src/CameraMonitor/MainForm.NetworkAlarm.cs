/*
 * Handles the network-failure audio alarm and the camera preview grid of the main form. When
 * network availability changes, OnNetworkAvailabilityChanged moves onto the UI thread, creates the
 * audio player the first time it is needed, and then starts or stops the alarm. Player events,
 * notifications and event-log entries share the networkAvailable, audioPlayer and alarmDialog
 * fields. The preview half builds the camera window grid once in InitializePreview, wires each
 * window's events, and keeps the selected window, thumbnail strip, page position and camera
 * cycling in step as the user pages, hovers or uses the arrow keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AlarmDialogs;
using ApplicationHost;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using AsyncAudioPlayerContract;
using AudioLinks;
using DSUtilities;
using AudioPlayerContract;
using AppEventLog;
using Cameras;
using Cameras.Gdip;
using Cameras.Settings.Ex;
using CameraWindow;
using Licensing;
using LinkActions;
using PreviewLayoutManager;
using Resources2;
using SecurityMonitorPro.StringResource;
using ThumbnailStripControl;
using AuthenticationManager;

namespace CameraMonitor
{
	internal sealed partial class MainForm : Form, IAuthenticator, ILockable
	{
		#region Private Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnsubscribeAudioPlayerEvents()
		{
			// Nothing is subscribed until the player exists, so a null player leaves nothing to
			// detach.
			if (audioPlayer == null)
			{
				return;
			}

			audioPlayer.ErrorOccurred -= OnAudioErrorOccurred;
			audioPlayer.PlayingStarted -= OnPlayingStarted;
			audioPlayer.PlayingStopped -= OnPlayingStopped;
			audioPlayer.PlayingCompleted -= OnPlayingCompleted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNetworkAvailabilityChanged(bool isNetworkAvailable)
		{
			// The availability callback may arrive on a worker thread; BeginInvoke queues the same
			// steps onto the UI thread without blocking the caller, because the alarm code shows
			// dialogs and touches form state.
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker) delegate
				                            	{
				                            		networkAvailable = isNetworkAvailable;

				                            		if (audioPlayer == null)
				                            		{
				                            			// The player is created only on first use, and its
				                            			// events are subscribed right after creation so the
				                            			// playback handlers below see every later state
				                            			// change.
				                            			audioPlayer =
				                            				AsyncAudioPlayer.Factory.Instance().CreateAsyncAudioPlayer(
				                            					DSPlayerBasedAudioPlayer.Factory.Instance.CreateAudioPlayer());
				                            			SubscribeAudioPlayerEvents();
				                            		}

				                            		if (isNetworkAvailable)
				                            		{
				                            			StopAlarmPlayback();
				                            		}
				                            		else
				                            		{
				                            			StartAlarmPlayback();
				                            		}
				                            	});
				return;
			}

			// networkAvailable holds the latest network availability. NetworkCheckCallback hands it to
			// the network-unavailable notification, and OnPlayingStopped writes no log entry while
			// it is true.
			networkAvailable = isNetworkAvailable;

			// The player is created lazily, so availability must be handled before any playback
			// starts.
			if (audioPlayer == null)
			{
				audioPlayer =
					AsyncAudioPlayer.Factory.Instance().CreateAsyncAudioPlayer(
						DSPlayerBasedAudioPlayer.Factory.Instance.CreateAudioPlayer());
				SubscribeAudioPlayerEvents();
			}

			// A restored network silences the alarm, and a lost one sounds it.
			if (isNetworkAvailable)
			{
				StopAlarmPlayback();
			}
			else
			{
				StartAlarmPlayback();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartAlarmPlayback()
		{
			// A closed dialog is disposed and cannot be shown again, so a fresh one replaces it.
			if (alarmDialog == null || alarmDialog.IsDisposed)
			{
				alarmDialog = new AlarmDialog();
			}

			try
			{
				// The alarm sound file name comes from StringLookup and is resolved against the
				// application's startup folder.
				var audioFile = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, StringLookup.GetString(43394));
				if (audioPlayer.IsAudioFileValid(audioFile))
				{
					// Only an Empty player is loaded; a player that already holds a file keeps it,
					// so the Ready check below decides whether playback can go ahead.
					if (audioPlayer.State == AudioPlayerState.Empty)
					{
						audioPlayer.LoadAudioFile(audioFile);
					}

					// When loading leaves the player in any state other than Ready, the failure is
					// logged and the user gets the plain network notification with no sound.
					if (audioPlayer.State != AudioPlayerState.Ready)
					{
						LogPlaybackFailure();
						NotificationManager.QueueNotification(CreateNetworkNotAvailableNotification());

						return;
					}

					// Playback length comes from the AudioAlarmDuration general setting, cast to
					// int for the player.
					audioPlayer.PlayAudio(
						(int)
						SettingsProvider.Instance().GetSettings().GeneralSettings.AudioAlarmDuration);

					// The modal dialog is used only when this form is the single open form, is not
					// minimized and holds focus; in any other case a notification is queued so
					// nothing blocks behind a hidden or background window.
					if (System.Windows.Forms.Application.OpenForms.Count == 1 && WindowState != FormWindowState.Minimized && ContainsFocus)
					{
						// ShowDialog blocks until the dialog closes, whether the user dismisses it
						// or StopAlarmPlayback or OnPlayingCompleted close it.
						alarmDialog.ShowDialog(this);

						// Closing the dialog by hand ends the alarm, so audio that is still
						// Playing or Paused is stopped here.
						if (audioPlayer.State == AudioPlayerState.Playing || audioPlayer.State == AudioPlayerState.Paused)
						{
							audioPlayer.StopAudio();
						}
					}
					else
					{
						NotificationManager.QueueNotification(CreateAudioAlarmNotification());
					}
				}
				else
				{
					// An invalid sound file is only logged and no notification is queued.
					LogPlaybackFailure();
				}
			}
			catch (PlaybackDeviceNotEnabledException)
			{
				// Both device-level failures are handled the same way: the user is still told the
				// network is down, and the failure is logged.
				NotificationManager.QueueNotification(CreateNetworkNotAvailableNotification());
				LogPlaybackFailure();
			}
			catch (WindowsAudioServiceNotRunningException)
			{
				NotificationManager.QueueNotification(CreateNetworkNotAvailableNotification());
				LogPlaybackFailure();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static NetworkFailureAudioAlarmNotification CreateAudioAlarmNotification()
		{
			// The format string from StringLookup receives the started text, a line break, and the
			// turn-off text left-padded to twice the started text's length. For example, a
			// 20-character started text pads the turn-off text to a width of 40 characters.
			var msg = String.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(0),
			                        Strings.MainFormAudioPlayer_AudioAlarmStartedNotification,
			                        Environment.NewLine,
			                        Strings.TurnOffAlarm.PadLeft(
			                        	Strings.MainFormAudioPlayer_AudioAlarmStartedNotification.Length*2));

			// IsAlarmNotPlaying is handed to the notification as its callback, and the message
			// carries a link built from the alarm settings and the current player.
			var notification = new NetworkFailureAudioAlarmNotification(IsAlarmNotPlaying)
			                   	{
			                   		Category = NotificationCategory.Event,
			                   		Message =
			                   			LogEntryFactory.TextWithLinks(msg, LogEntryType.Event,
			                   				new LinkInfo[]
			                   					{
			                   						CreateLink(msg,
			                   						           String.Format(CultureInfo.CurrentUICulture, Strings.TurnOffAlarm),
			                   						           new AlarmSettingsLink(), new AudioPlayerLink(audioPlayer))
			                   					})
			                   	};

			return notification;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private NetworkNotAvailableNotification CreateNetworkNotAvailableNotification()
		{
			// NetworkCheckCallback is handed to the notification so it can query the current
			// network state later; the message has no links.
			var notification = new NetworkNotAvailableNotification(NetworkCheckCallback)
			                   	{
			                   		Category = NotificationCategory.Event,
			                   		Message =
			                   			LogEntryFactory.TextWithLinks(
			                   				String.Format(CultureInfo.CurrentUICulture,
			                   				              Strings.MainFormAudioPlayer_NetworkFailureNotificationMsg, Environment.NewLine),
			                   				LogEntryType.Event, null)
			                   	};

			return notification;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool NetworkCheckCallback(Notification notification)
		{
			// Reads the field that OnNetworkAvailabilityChanged sets, so the answer reflects the
			// latest availability and not the state when the notification was made.
			return networkAvailable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsAlarmNotPlaying(Notification notification)
		{
			// Playing and Paused both count as the alarm sounding; every other player state counts
			// as not playing.
			return audioPlayer.State != AudioPlayerState.Playing && audioPlayer.State != AudioPlayerState.Paused;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopAlarmPlayback()
		{
			// Only a Playing or Paused player is stopped, so a player that is Empty or Ready is
			// left alone.
			if (audioPlayer.State == AudioPlayerState.Playing || audioPlayer.State == AudioPlayerState.Paused)
			{
				audioPlayer.StopAudio();
			}

			// This check covers both a dialog that was never created and one already disposed
			// after closing.
			if (alarmDialog != null && !alarmDialog.IsDisposed)
			{
				alarmDialog.Close();
			}

			// Both alarm kinds are closed here, unlike OnPlayingCompleted, which closes only the
			// network-failure alarm.
			CloseNetworkFailureAlarm();
			CloseNetworkUnavailableAlarm();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogPlaybackFailure()
		{
			// Two separate entries are written, first the network failure and then the playback
			// failure, so the log records both facts even when only playback went wrong.
			eventLog.AddEntry(
				LogEntryFactory.TextAsLogEntry(String.Format(CultureInfo.CurrentUICulture, Strings.MainFormAudioPlayer_NetworkFailedLogMsg), LogEntryType.Event));

			eventLog.AddEntry(
				LogEntryFactory.TextAsLogEntry(String.Format(CultureInfo.CurrentUICulture, Strings.MainFormAudioPlayer_PlayingFailedLogMsg), LogEntryType.Event));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPlayingStarted(object sender, EventArgs e)
		{
			// The log entry carries a link built from the alarm settings and the current player,
			// the same kind of link used in the audio alarm notification.
			eventLog.AddEntry(
				CreateHyperlinkedLogEntry(String.Format(CultureInfo.CurrentUICulture, Strings.MainFormAudioPlayer_PlayingStartedLogMsg),
				                          LogEntryType.Event,
				                          new List<LinkInfo>
				                          	{
				                          		CreateLink(
				                          			String.Format(CultureInfo.CurrentUICulture,
				                          			              Strings.MainFormAudioPlayer_PlayingStartedLogMsg),
				                          			String.Format(CultureInfo.CurrentUICulture,
				                          			              Strings.MainFormAudioPlayer_TurnOffAudioAlarmLinkMsg),
				                          			new AlarmSettingsLink(),
				                          			new AudioPlayerLink(audioPlayer))
				                          	}));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPlayingStopped(object sender, EventArgs e)
		{
			// Unloading a Ready player returns it to Empty, so the next StartAlarmPlayback loads
			// the file again.
			if (audioPlayer.State == AudioPlayerState.Ready)
			{
				audioPlayer.UnloadAudioFile();
			}

			// A stop that follows network recovery is expected, so the stop is logged only while
			// the network is still unavailable.
			if (!networkAvailable)
			{
				eventLog.AddEntry(
					LogEntryFactory.TextAsLogEntry(String.Format(CultureInfo.CurrentUICulture, Strings.MainFormAudioPlayer_PlayingStoppedLogMsg), LogEntryType.Event));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPlayingCompleted(object sender, EventArgs e)
		{
			// Natural completion frees the file the same way a stop does, then dismisses the
			// dialog and the failure alarm.
			if (audioPlayer.State == AudioPlayerState.Ready)
			{
				audioPlayer.UnloadAudioFile();
			}

			if (alarmDialog != null && !alarmDialog.IsDisposed)
			{
				alarmDialog.Close();
			}

			CloseNetworkFailureAlarm();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAudioErrorOccurred(object sender, ErrorOccurredEventArgs e)
		{
			// Player errors are reported like device failures: a network notification plus the two
			// failure log entries.
			NotificationManager.QueueNotification(CreateNetworkNotAvailableNotification());
			LogPlaybackFailure();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int GetCameraCapacity()
		{
			// The capacity is at least 32. Unlicensed gives 32, a license with 20 activated
			// cameras gives 32, and one with 40 gives 40.
			if (!LicenseService.Instance2().IsLicensed() || LicenseService.Instance2().GetLicense().NumberOfActivatedCameras <= 32)
			{
				return 32;
			}

			return LicenseService.Instance2().GetLicense().NumberOfActivatedCameras;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePreview()
		{
			// Every panel event is subscribed before the layout is applied, so layout and page
			// changes made during setup already reach their handlers.
			appearanceMonitor.SystemColorChanged += OnSystemColorChanged;
			layoutPanel.ControlSwapped += OnControlSwapped;
			layoutPanel.LayoutChanged += OnLayoutChanged;
			layoutPanel.CurrentPageChanged += OnCurrentPageChanged;
			layoutPanel.DetachedLayoutCountChanged += OnEmptyHandler;
			layoutPanel.BtnNextPageMouseEnter += OnCycleMouseEnter;
			layoutPanel.BtnNextPageMouseLeave += OnCycleMouseLeave;
			layoutPanel.BtnPreviousPageMouseEnter += OnCycleMouseEnter;
			layoutPanel.BtnPreviousPageMouseLeave += OnCycleMouseLeave;
			layoutPanel.FullScreenFromAllControlsMouseEnter += OnCycleMouseEnter;
			layoutPanel.FullScreenFormAllControlsMouseLeave += OnCycleMouseLeave;

			ControlLayoutPanel.ControlDroppedOutside += OnControlDroppedOutside;
			// A layout the user chose earlier is restored from settings; otherwise the layout is
			// sized to the camera count.
			if (layoutSelectedByUser)
			{
				ApplyPreviewLayout(SettingsProvider.Instance().GetSettings().ApplicationState.PreviewLayout);
			}
			else
			{
				FitLayoutToCameraCount();
			}

			// Window slots are created up to the camera capacity before the per-window
			// subscriptions, because SubscribeCameraWindowEvents enumerates the panel's current
			// controls and would miss slots added later.
			AddCameraWindows(GetCameraCapacity());
			CameraWindow.CameraWindow.SelectedCameraWindowChanged += OnSelectedCameraWindowChanged;
			SubscribeCameraWindowEvents();
			CameraWindowBase.LicensedCameraCount = (int) LicenseService.Instance2().GetLicense().NumberOfActivatedCameras;

			// Each camera is placed in a window, marked selected when its settings index matches
			// the saved selected index, and the layout is applied again after each one.
			foreach (var camera in Application.CameraManager.Cameras)
			{
				AddCameraWindow(camera,
				                (camera.Settings.Index ==
				                 SettingsProvider.Instance().GetSettings().ApplicationState.SelectedCameraIndex));
				ApplyPreviewLayout(layoutPanel.PreviewLayout);
			}
			UpdateAddCameraLink();
			UpdateLayoutCapacity(layoutPanel.CurrentLayoutCapacity);
			UpdateMenuItemStates();
			UpdateSplitterColor();
			var selectedCameraWindow = FindSelectedWindow();
			if (selectedCameraWindow != null)
			{
				selectedCameraWindow.IsSelected = true;
				var cameraViewIndex = SettingsProvider.Instance().GetSettings().ApplicationState.CameraInViewStartIndex;
				// A saved start index inside the window list restores the exact page the user last
				// viewed; an index out of range falls back to the page containing the selected
				// window.
				if (cameraViewIndex >= 0 && cameraViewIndex < cameraWindows.Count)
				{
					layoutPanel.ShowPageContainingControl(cameraWindows[cameraViewIndex], true);
					return;
				}

				layoutPanel.ShowPageContainingControl(selectedCameraWindow, false);
			}
			else if (layoutPanel.CameraCount > 0 && cameraWindows[0].Camera != null)
			{
				cameraWindows[0].IsSelected = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubscribeCameraWindowEvents()
		{
			// The same handlers go on every window slot, including empty ones, since add-camera
			// and license clicks come from empty slots.
			foreach (var cameraHandler in GetCameraWindows())
			{
				cameraHandler.AddCameraClicked += OnAddCameraToolClick;
				cameraHandler.PurchaseLicenseClicked += OpenPurchaseLicensePage;
				cameraHandler.RemoveCameraClicked += HandleRemoveCameraClicked;
				cameraHandler.EditCameraRequested += HandleCameraSettingsRequested;
				cameraHandler.CameraPropertiesClicked += HandleCameraPropertiesRequested;
				cameraHandler.VideoPropertiesClicked += HandleVideoPropertiesClicked;
				cameraHandler.AudioPropertiesClicked += HandleAudioPropertiesClicked;
				cameraHandler.CameraWindowKeyDown += OnCameraWindowKeyDown;
				cameraHandler.CameraActionInProgress += OnCameraActionInProgress;
				cameraHandler.PtzControlMouseEnter += OnCycleMouseEnter;
				cameraHandler.CameraStatusButtonMouseEnter += OnCycleMouseEnter;
				cameraHandler.PtzControlMouseLeave += OnCycleMouseLeave;
				cameraHandler.CameraStatusButtonMouseLeave += OnCycleMouseLeave;
				cameraHandler.DetachCameraRequested += OnCameraDetached;
				cameraHandler.AttachCameraRequested += OnCloseDetachedWindowRequested;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private IEnumerable<CameraWindow.CameraWindow> GetCameraWindows()
		{
			// Cast expects every control in ControlList to be a CameraWindow.
			return layoutPanel.ControlList.Cast<CameraWindow.CameraWindow>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCycleMouseLeave(object sender, EventArgs e)
		{
			// Leaving a hover target resumes cycling, and OnCycleMouseEnter pauses it, so pages
			// don't flip while the pointer is over navigation or PTZ controls.
			SetCameraCycling(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SetCameraCycling(bool setCycleFlagSetting)
		{
			// Cycling is toggled only when the EnableCycleCameras setting is on; with it off,
			// hovering has no effect.
			if (SettingsProvider.Instance().GetSettings().GeneralSettings.EnableCycleCameras)
			{
				ControlLayoutPanel.EnableCameraCycle = setCycleFlagSetting;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCycleMouseEnter(object sender, EventArgs e)
		{
			SetCameraCycling(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnControlDroppedOutside(object sender, ControlDroppedOutsideEventArgs e)
		{
			// Drops of controls other than camera windows are ignored.
			var cameraWindow = e.Control as CameraWindow.CameraWindow;
			if (cameraWindow == null)
			{
				return;
			}

			// A window is detached only when the drop lands outside the form's bounds and outside
			// the panel's full-screen region.
			if (!Bounds.Contains(Control.MousePosition) && !layoutPanel.IsMousePointInsideFullScreenRegion())
			{
				cameraWindow.RequestDetachCameraWindowAtMouseLocation();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnCameraActionInProgress(object sender, EventArgs e)
		{
			// Activity inside a camera window restarts the cycle, so the page does not change in
			// the middle of an action.
			if (ControlLayoutPanel.EnableCameraCycle)
			{
				ControlLayoutPanel.RestartCyclingCameras();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSelectedCameraWindowChanged(object sender, EventArgs e)
		{
			UpdateSelectedCamera();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSelectedCamera()
		{
			var selectedWindow = FindSelectedWindow();
			// A selected window that is not in the list, or no selection at all, gives -1 and
			// leaves the state unchanged.
			var selectedWindowIndex = cameraWindows.IndexOf(selectedWindow);

			if (selectedWindowIndex < 0)
			{
				return;
			}

			thumbnailStrip.SelectControl(selectedWindowIndex);
			// The selected index is written back to application-state settings, which
			// InitializePreview reads at startup.
			SettingsProvider.Instance().GetSettings().ApplicationState.SelectedCameraIndex = selectedWindowIndex;
			SetActiveCamera(selectedWindow.Camera);

			// While the application is locked, focus is moved onto the selected window itself.
			if (LockPanel.IsAppLocked)
			{
				selectedWindow.Focus();
			}

			var firstControlInView = layoutPanel.FirstControlInView as CameraWindow.CameraWindow;
			if (firstControlInView == null)
			{
				return;
			}

			var startCameraIndex = cameraWindows.IndexOf(firstControlInView);
			// firstVisibleOffset records how far the selection sits from the first visible window.
			// For example, with the first visible window at 4 and the selection at 6, it becomes
			// 2, and OnCurrentPageChanged uses it to reselect the same position on the next page.
			firstVisibleOffset = Math.Abs(startCameraIndex - selectedWindowIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSystemColorChanged(object sender, EventArgs e)
		{
			UpdateSplitterColor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSplitterColor()
		{
			// The splitter takes the high-contrast fill color when high contrast is enabled and
			// the normal preview fill color otherwise.
			previewSplitter.BackColor = appearanceMonitor.IsHighContrastEnabled
			                            	? CameraWindowColors.FillColorInHcPreviewState
			                            	: CameraWindowColors.FillColorInPreviewState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCurrentPageChanged(object sender, CurrentPageChangedEventArgs e)
		{
			// Automatic cycling to the left places the selection on the last slot of the page, and
			// cycling to the right places it on the first slot. For example, with capacity 4 a
			// left cycle sets the offset to 3.
			if (e.IsPageCycled)
			{
				switch (e.CycleDirection)
				{
					case ArrowDirection.Left:
						firstVisibleOffset = layoutPanel.CurrentLayoutCapacity - 1;
						break;
					case ArrowDirection.Right:
						firstVisibleOffset = 0;
						break;
				}
			}

			var firstControlInView = layoutPanel.FirstControlInView as CameraWindow.CameraWindow;

			var startCameraIndex = cameraWindows.IndexOf(firstControlInView);

			var isFirstCameraWindow = startCameraIndex == 0;
			// On the first page, an offset that is not below the layout capacity is reset to 0 so
			// the search starts from the first window.
			if (isFirstCameraWindow && !IsWithinLayoutCapacity())
			{
				firstVisibleOffset = 0;
			}

			thumbnailStrip.ControlInViewIndicatorStartIndex = startCameraIndex;

			// The search walks back from the remembered offset toward the first visible window and
			// selects the first window holding a camera. For example, with a start index of 8 and
			// an offset of 2, it tries windows 10, 9 and 8 in that order.
			for (var index = firstVisibleOffset; index >= 0; index--)
			{
				var cameraIndex = startCameraIndex + index;
				CameraWindow.CameraWindow cameraWindow = null;

				if (cameraIndex >= 0 && cameraIndex < cameraWindows.Count)
				{
					cameraWindow = cameraWindows[cameraIndex];
				}

				if (cameraWindow != null && cameraWindow.Camera != null)
				{
					cameraWindow.IsSelected = true;
					// While locked, the window is selected but not focused, and focus goes to the
					// lock panel below.
					if (LockPanel.IsAppLocked)
					{
						break;
					}

					cameraWindow.Focus();
					break;
				}
			}

			if (LockPanel.IsAppLocked)
			{
				lockPanel.Focus();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsWithinLayoutCapacity()
		{
			return firstVisibleOffset < layoutPanel.CurrentLayoutCapacity;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCameraWindowKeyDown(object sender, KeyEventArgs e)
		{
			var focusedCameraWindow = FindSelectedWindow();
			if (focusedCameraWindow == null)
			{
				return;
			}

			Control nextControlToFocus;

			// Arrow keys ask the panel for the neighboring window, and every other key is ignored.
			switch (e.KeyCode)
			{
				case Keys.Left:
					nextControlToFocus = ControlLayoutPanel.GetNextControl(focusedCameraWindow, ArrowDirection.Left);
					break;

				case Keys.Right:
					nextControlToFocus = ControlLayoutPanel.GetNextControl(focusedCameraWindow, ArrowDirection.Right);
					break;

				case Keys.Up:
					nextControlToFocus = ControlLayoutPanel.GetNextControl(focusedCameraWindow, ArrowDirection.Up);
					break;

				case Keys.Down:
					nextControlToFocus = ControlLayoutPanel.GetNextControl(focusedCameraWindow, ArrowDirection.Down);
					break;

				default:
					return;
			}

			// When no neighbor exists, Left and Right move to the previous or next page, while Up
			// and Down do nothing.
			if (nextControlToFocus == null)
			{
				switch (e.KeyCode)
				{
					case Keys.Left:
						layoutPanel.NavigateToPreviousPage();
						return;

					case Keys.Right:
						layoutPanel.NavigateToNextPage();
						return;
				}
			}

			var cameraWindow = nextControlToFocus as CameraWindow.CameraWindow;
			// Empty slots are never selected or focused by keyboard navigation.
			if (cameraWindow != null && cameraWindow.Camera != null)
			{
				cameraWindow.IsSelected = true;
				cameraWindow.Focus();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenPurchaseLicensePage(object sender, EventArgs e)
		{
			ProductServices.Instance.OpenPurchaseAdditonalLicenseWebPage();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private CameraWindow.CameraWindow FindCameraWindowById(int cameraId)
		{
			// Windows are matched by camera id; the result is null when no window shows the camera.
			return cameraWindows.FirstOrDefault(
				cameraWindow =>
				{
					// Empty slots, which hold no camera, never match.
					var camera = cameraWindow.Camera;
					return camera != null && camera.CameraId == cameraId;
				});
		}

		#endregion
	}
}
