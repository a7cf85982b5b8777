/*
 * Manages the main form's camera preview windows: creating and laying them out, reacting to
 * cameras being connected, changed and removed, and moving windows into separate detached forms.
 * The cameraWindows list is shared state, and a window's position in it is also the index used to
 * find its thumbnail in the strip. Connect and remove events are marshalled to the UI thread. They
 * then update that list, the thumbnails, the layout, the menus and the selection in a fixed order.
 * Camera add, modify and remove notices are also posted to a media analyzer window through its
 * Dispatcher, when one exists. Detached forms are tracked in detachedWindows, keyed by each
 * window's Guid.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using CameraWindow;
using PreviewLayoutManager;
using Cameras.Settings;
using ThumbnailStripControl;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;
using Cameras;
using AppEventLog;
using Cameras.Settings.Ex;
using Application;
using ApplicationHost;
using Helpers;
using Licensing;
using Navigation;
using Resources2;
using CameraMonitoring;
using LogEntries;
namespace CameraMonitor {
    internal sealed partial class MainForm : Form , AuthenticationManager.IAuthenticator , AuthenticationManager.ILockable {
        /// <summary>
        /// Returns the first window in list order that IsSelectedWindow accepts, or null when none
        /// does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindSelectedWindow (){return cameraWindows.FirstOrDefault(IsSelectedWindow);}
        /// <summary>
        /// Returns the first window without a camera, or null when every window has one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindFirstEmptyWindow (){return cameraWindows.FirstOrDefault(IsCameraUnassigned);}
        /// <summary>
        /// The window whose camera has this settings id; null when no window shows that camera.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindWindowByCameraId (int cameraSettingsId){return cameraWindows.FirstOrDefault(window => window.Camera != null && window.Camera.Settings.Id == cameraSettingsId);}
        /// <summary>
        /// Only windows that have a camera are touched, because GetPreviewMode reads that camera's
        /// capture settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPreviewModes (){foreach (var window in GetCameraWindows().Where(HasCamera))window.PreviewMode = GetPreviewMode(window.Camera.Settings.CaptureSettings);}
        /// <summary>
        /// When ResizePreviewToFitInWindow is false the result is Default in every layout. When it
        /// is true, multi-page layouts and active PLM get ResizableStretchToFit and every other
        /// case gets StretchToFit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PreviewMode GetPreviewMode (ICameraCaptureSettings captureSettings){if (IsMultiPageLayout() || IsPlmActive())return captureSettings.ResizePreviewToFitInWindow ? PreviewMode.ResizableStretchToFit : PreviewMode.Default;return captureSettings.ResizePreviewToFitInWindow ? PreviewMode.StretchToFit : PreviewMode.Default;}
        /// <summary>
        /// Any layout other than Symmetric, Traditional and Asymmetric counts as multi-page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsMultiPageLayout (){return layoutPanel.PreviewLayout != PreviewLayout.Symmetric && layoutPanel.PreviewLayout != PreviewLayout.Traditional && layoutPanel.PreviewLayout != PreviewLayout.Asymmetric;}
        /// <summary>
        /// PLM counts as active only in the Contract and MergeInToSecondMonitor modes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPlmActive (){return layoutPanel.PlmMode == PlmMode.Contract || layoutPanel.PlmMode == PlmMode.MergeInToSecondMonitor;}
        /// <summary>
        /// Captures the current count before adding so GetRange(firstNewIndex, count) hands the layout
        /// only the new windows. With 4 existing windows and count = 3 it passes indexes 4 to 6. When
        /// count is 0 nothing is added and an empty range is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCameraWindows (int count){var firstNewIndex = cameraWindows.Count ;for (int n = 0 ; n < count ; n++) {var window = CreateCameraWindow() ;cameraWindows.Add(window) ;}layoutPanel.AddRange(cameraWindows.GetRange(firstNewIndex , count)) ;}
        /// <summary>
        /// The window's text is the list count before the window is added. During AddCameraWindows
        /// the first new window on an empty list is titled "0", the next "1", and so on. Windows
        /// start hidden, fill their cell and do not accept drops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow CreateCameraWindow (){var window = new CameraWindow.CameraWindow() ;window.Margin = new Padding(0) ;window.Text = cameraWindows.Count.ToString(CultureInfo.InvariantCulture) ;window.Padding = new Padding(0) ;window.Dock = DockStyle.Fill ;window.AllowDrop = false ;window.Visible = false ;return window ;}
        /// <summary>
        /// A capacity of 1, 2 or 3 puts that many thumbnails in view, and any other value sets 0.
        /// For example, capacity 2 sets ControlInViewCount to 2 and, in Default PLM mode, refreshes
        /// the strip, while capacity 4 hides it. The paging step runs only in Default PLM mode and
        /// only when a window is selected, since IndexOf(null) gives -1. Asymmetric and Traditional
        /// layouts then page to the selected window. A visible strip pages to the window at the
        /// strip's in-view start index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLayoutCapacity (int layoutCapacity){switch (layoutCapacity) {case 1 : case 2 : case 3 :thumbnailStrip.ControlInViewCount = layoutCapacity;break;default :thumbnailStrip.ControlInViewCount = 0;break;}if (layoutPanel.PlmMode == PlmMode.Default) {switch (layoutCapacity) {case 1 : UpdateThumbnailStrip();break;case 2 : UpdateThumbnailStrip();break;case 3 : UpdateThumbnailStrip();break;default :HideThumbnailStrip();break;}int selectedIndex = cameraWindows.IndexOf(FindSelectedWindow());if (selectedIndex >= 0 && selectedIndex < cameraWindows.Count) {if (layoutPanel.PreviewLayout == PreviewLayout.Asymmetric || layoutPanel.PreviewLayout == PreviewLayout.Traditional) {layoutPanel.ShowPageContainingControl(cameraWindows[selectedIndex] , true);}if (thumbnailStrip.Visible) {layoutPanel.ShowPageContainingControl(cameraWindows[thumbnailStrip.ControlInViewIndicatorStartIndex] , true);}}}}
        /// <summary>
        /// The add-camera link appears on the first empty window only when there are no cameras and
        /// the layout is Symmetric, and is hidden otherwise. With no empty window nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAddCameraLink (){var emptyWindow = FindFirstEmptyWindow();if (emptyWindow == null)return;if (layoutPanel.CameraCount == 0 && layoutPanel.PreviewLayout == PreviewLayout.Symmetric)emptyWindow.SetAddCameraLnkVisibility(true);else emptyWindow.SetAddCameraLnkVisibility(false);}
        /// <summary>
        /// Senders that are not camera windows are ignored. The dialog opens for the sender
        /// window's camera id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCameraSettingsRequested (object sender, System.EventArgs e){var window = sender as CameraWindow.CameraWindow ;if (window == null)return;DialogHelper.EditCameraSettings(this , window.Camera.Settings.Id , ActivationMode.Default);}
        /// <summary>
        /// The confirmation shows the camera's display name, while removal goes by its settings id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRemoveCameraClicked (object sender, System.EventArgs e){var window = sender as CameraWindow.CameraWindow ;if (window == null)return;DialogHelper.RemoveCameraWithConfirmation(this , window.Camera.Settings.Id , window.Camera.Settings.DisplayName);}
        /// <summary>
        /// ShowCameraProperties itself returns early for a window with no camera.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCameraPropertiesRequested (object sender, System.EventArgs e){var window = sender as CameraWindow.CameraWindow ;if (window == null)return;ShowCameraProperties(window.Camera);}
        /// <summary>
        /// Acts on the statically selected window, not on the sender.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleVideoPropertiesClicked (object sender, System.EventArgs e){DialogHelper.EditCameraSettings(this , GetSelectedCameraId() , ActivationMode.Default);}
        /// <summary>
        /// Reads the id through the static SelectedCameraWindow, so it depends on some window being
        /// selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSelectedCameraId (){return CameraWindow.CameraWindow.SelectedCameraWindow.Camera.Settings.Id;}
        /// <summary>
        /// Opens the same settings dialog as the video handler, for the selected camera.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAudioPropertiesClicked (object sender, System.EventArgs e){DialogHelper.EditCameraSettings(this , GetSelectedCameraId() , ActivationMode.Default);}
        /// <summary>
        /// Unless the user chose a layout, connecting a camera advances the layout. The second
        /// camera moves Symmetric to Traditional and the third moves Traditional to Asymmetric. For
        /// example, with one camera shown in Symmetric, CameraCount + 1 is 2, so Traditional is
        /// applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraConnected (object sender, CameraEventArgs e){
	        // Camera events may arrive off the UI thread. The handler calls itself again through
	        // the blocking Invoke and returns, so its body runs once, on the UI thread.
	        if (this.InvokeRequired) {
                this.Invoke(new MethodInvoker(() =>OnCameraConnected(sender, e)));
                return;
  } else {            if (!layoutSelectedByUser) {switch (layoutPanel.CameraCount + 1) {case 2 :if (layoutPanel.PreviewLayout != PreviewLayout.Symmetric)break;ApplyPreviewLayout(PreviewLayout.Traditional);break;case 3 :if (layoutPanel.PreviewLayout != PreviewLayout.Traditional)break;ApplyPreviewLayout(PreviewLayout.Asymmetric);break;}}ApplyCameraSettingsOnUi(e.Camera.Settings);bool disabled = e.Camera.Settings.Disabled ;if (disabled)e.Camera.StopCapture();
// Capture of a disabled camera is stopped before its window is added. After the layout refresh and
// event subscription, capture starts only for an enabled camera that is not already capturing,
// paused or complete. FitLayoutToCameraCount sits outside the else block and runs last.
AddCameraWindow(e.Camera , true);UpdateMenuItemStates();SetPreviewLayout(layoutPanel.CurrentLayoutCapacity , layoutPanel.PreviewLayout);layoutPanel.ShowPageContainingControl(FindSelectedWindow() , false);SubscribeCameraEvents(e.Camera);if (!disabled && e.Camera.CaptureStatus != CaptureState.Capturing && e.Camera.CaptureStatus != CaptureState.Paused && e.Camera.CaptureStatus != CaptureState.RecordingComplete)e.Camera.StartCapture();UpdateAddCameraLink();}if (!layoutSelectedByUser)FitLayoutToCameraCount();}
        /// <summary>
        /// Forwards the change to the analyzer window, then updates the camera's window, its
        /// detached form if any, and its thumbnail. A camera with no window stops after the
        /// forwarding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraSettingsChanged (object sender, CameraEventArgs e){
	        // A missing camera is ignored before anything is forwarded.
	        if (e.Camera == null)return;RefreshCameraSettingsOnUi(e.Camera.Settings);var window = FindWindowByCameraId(e.Camera.Settings.Id);
	        if (window == null)return;window.IsPreviewDisabled = e.Camera.Settings.Disabled;window.OnCameraSettingsUpdated();if (ContainsDetachedEntry(window.Guid)) {var detachedForm = GetDetachedForm(window.Guid);detachedForm.OnCameraSettingsUpdated();}
            // The thumbnail is looked up by the window's list index and skipped when absent. A
            // disabled camera has its capture stopped after the UI reflects it.
            window.PreviewMode = GetPreviewMode(e.Camera.Settings.CaptureSettings);int index = cameraWindows.IndexOf(window);ThumbnailStripControl.CameraThumbnail thumbnail = thumbnailStrip.GetControl(index);if (thumbnail != null)thumbnail.IsDisabled = window.IsPreviewDisabled;if (window.IsPreviewDisabled)e.Camera.StopCapture();}
        /// <summary>
        /// Removal order matters. The thumbnail is removed while the window still holds its list
        /// index, before ReleaseCameraWindow moves the window to the end of the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraRemoved (object sender, CameraEventArgs e){
	        // Same UI-thread re-entry as in OnCameraConnected.
	        if (this.InvokeRequired) {
                this.Invoke((MethodInvoker)(() =>OnCameraRemoved(sender, e)));
                return ;
            }CameraWindow.CameraWindow window = FindWindowByCameraId(e.Camera.Settings.Id);
            // A removed camera with no window is ignored. After the window is released, one
            // disabled camera may be enabled under the license, then the link, menus and layout
            // are refreshed. Full screen is left once no cameras remain.
            if (window == null)return;CloseDetachedForm(window);RemoveThumbnailFor(window);PostCameraEventToDispatcher(e);UnsubscribeCamera(e.Camera);EnableToolStripItems();ReleaseCameraWindow(window);EnableOneDisabledCamera();UpdateAddCameraLink();UpdateMenuItemStates();UpdateLayoutCapacity(layoutPanel.CurrentLayoutCapacity);if (!layoutSelectedByUser)FitLayoutToCameraCount();LogCameraEvent(e);FocusSelectedCameraWindow();if (CameraManager.Cameras.Any() == false && IsInFullScreenLayout())ExitFullScreen();}
        /// <summary>
        /// The index is read before the window moves. The key handler is detached before the
        /// thumbnail leaves the strip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveThumbnailFor (CameraWindow.CameraWindow window){int index = cameraWindows.IndexOf(window) ;ThumbnailStripControl.CameraThumbnail thumbnail = thumbnailStrip.GetControl(index) ;thumbnail.KeyDown -= new KeyEventHandler(OnThumbnailKeyDown) ;thumbnailStrip.RemoveThumbnail(thumbnail) ;}
        /// <summary>
        /// The poster object carries the event args so the analyzer window's Dispatcher can run
        /// RemoveCamera asynchronously. Nothing is posted when there is no analyzer window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PostCameraEventToDispatcher (CameraEventArgs e){var poster = new CameraEventPoster() ;poster.cameraEventArgs = e ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new Action(poster.RemoveCamera));}
        /// <summary>
        /// After a removal the monitoring, recording, photo and broadcasting items are all enabled
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableToolStripItems (){
            toggleMonitoringMenuItem.Enabled = toggleRecordingMenuItem.Enabled = takePhotoMenuItem.Enabled = toggleBroadcastingMenuItem.Enabled = true ;}
        /// <summary>
        /// The index and selection state are captured before MoveWindowToEnd. The slot the window
        /// left then holds the following window, which SelectNearbyWindow tries first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseCameraWindow (CameraWindow.CameraWindow window){window.AllowDrop = false ;bool wasSelected = window.IsSelected ;int index = cameraWindows.IndexOf(window) ;window.ContextMenuStripChanged -= new System.EventHandler(SyncThumbnailContextMenu) ;window.RemoveCamera();MoveWindowToEnd(window);if (wasSelected) SelectNearbyWindow(index) ;ShowSelectedWindowPage();EnableLastWindowPainting() ;}
        /// <summary>
        /// Does nothing when the window has no detached entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseDetachedForm (CameraWindow.CameraWindow window){if (!ContainsDetachedEntry(window.Guid))return ;DetachCameraForm form = GetDetachedForm(window.Guid) ;form.Close() ;}
        /// <summary>
        /// Remove followed by Add puts the window last in the list. The layout panel is reordered
        /// to match, and UpdateAllWindows renumbers every window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveWindowToEnd (CameraWindow.CameraWindow window){cameraWindows.Remove(window);cameraWindows.Add(window);layoutPanel.MoveControlToLastIndex(window);UpdateAllWindows();}
        /// <summary>
        /// Calls UpdateCameraIndex on each window so that window indexes follow the current list
        /// order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAllWindows (){foreach (var window in cameraWindows)UpdateCameraIndex(window);}
        /// <summary>
        /// Skipped when no window is selected or when the layout is detached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSelectedWindowPage (){var selectedWindow = FindSelectedWindow() ;if (selectedWindow != null && layoutPanel.IsLayoutDetached() == false)layoutPanel.ShowPageContainingControl(selectedWindow , false) ;}
        /// <summary>
        /// Painting is re-enabled on the last window of the current page only when that window
        /// holds a camera.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableLastWindowPainting (){var lastWindow = layoutPanel.GetLastCameraWindowOnCurrentPage() ;if (lastWindow.Camera != null)lastWindow.SkipPainting = false ;}
        /// <summary>
        /// Writes an entry only when the event args ask for an event to be raised and event logging
        /// is enabled in the general settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogCameraEvent (CameraEventArgs e){var eventLogEnabled = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled;var cameraId = e.Camera.Settings.Id ;if (e.GetRaiseEvent ()){if (eventLogEnabled) LogCameraRemoved (e.Camera.Settings.DisplayName , cameraId);}}
        /// <summary>
        /// Base deactivation runs first, then the layout panel is told that focus moved to another
        /// form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDeactivate (System.EventArgs e){base.OnDeactivate(e);layoutPanel.OnFocusShiftedToAnotherForm() ;}
        /// <summary>
        /// Follows the same Dispatcher pattern as PostCameraEventToDispatcher, adding the camera to
        /// the analyzer window when one exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ApplyCameraSettingsOnUi (ICameraSettings cameraSettings){var closure = new AddCameraClosure() ;closure.cameraSettings = cameraSettings ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new System.Action(closure.AddCamera));}
        /// <summary>
        /// The modify counterpart of ApplyCameraSettingsOnUi, and likewise skipped without an
        /// analyzer window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshCameraSettingsOnUi (ICameraSettings cameraSettings){var closure = new ModifyCameraClosure() ;closure.cameraSettings = cameraSettings ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new System.Action(closure.ModifyCamera));}
        /// <summary>
        /// The resource format string is filled with the camera name and the removal text using the
        /// current UI culture. The result is logged as Information under the camera id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogCameraRemoved (string cameraName, int cameraId){var message = string.Format(CultureInfo.CurrentUICulture , StringLookup.GetString(2252) , cameraName , StringResource.Strings.Camera_was_removed) ;var entry = LogEntryFactory.CreateEntry(message , LogEntryType.Information , cameraId) ;Factory.Instance.GetEventLog().AddEntry(entry) ;}
        /// <summary>
        /// Compares the activated-camera count from the license with the number of enabled cameras.
        /// When the second license check passes and the licensed count is larger, the first
        /// disabled camera in CameraManager order is enabled through UpdateCamera with an edited
        /// clone of its settings. At most one camera changes per call. For example, 3 licensed and
        /// 2 enabled cameras enable one more.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnableOneDisabledCamera (){var e = LicenseService.Instance2().pCBFEDZRtq().NumberOfActivatedCameras;var i = CameraManager.Cameras.Count(IsCameraEnabled) ;if (LicenseService.Instance2().j2WF8JyXtP() && e > i){foreach (var camera in CameraManager.Cameras){var t = (CameraSettingsDecor) camera.Settings ;if (t.Disabled){var x = (CameraSettingsDecor) t.Clone() ;x.Disabled = false ;CameraManager.GetInstance().UpdateCamera(x);break;}}}}
        /// <summary>
        /// Tries index, then index + 1, then index - 1, accepting each only if it is in range and
        /// holds a camera. For example, removing window 2 of 5 when the window now at 2 is empty
        /// and window 3 has a camera selects window 3. With no candidate the active camera is
        /// cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectNearbyWindow (int index){CameraWindow.CameraWindow window = null ;if (index < cameraWindows.Count && cameraWindows[index].Camera != null)window = cameraWindows[index];else if (index + 1 >= 0 && index + 1 < cameraWindows.Count && cameraWindows[index + 1].Camera != null)window = cameraWindows[index + 1];else if (index - 1 >= 0 && cameraWindows.Count > 0 && cameraWindows[index - 1].Camera != null)window = cameraWindows[index - 1];if (window == null){SetActiveCamera(null);return ;}window.IsSelected = true ;}
        /// <summary>
        /// USB properties are shown against this form's handle, with SetCameraCycling called before and
        /// after the dialog. For IP cameras, a false result shows a browser error message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowCameraProperties (ICamera camera){if (camera == null)return;if (camera.Settings.CaptureSettings is IUsbCameraCaptureSettings){SetCameraCycling(false);CameraPropertyProvider.DisplayCameraProperties(Handle , (IUsbCameraCaptureSettings)camera.Settings.CaptureSettings);SetCameraCycling(true);}else if (camera.Settings.CaptureSettings is IIPCameraCaptureSettings){var shown = CameraPropertyProvider.DisplayCameraProperties((IIPCameraCaptureSettings)camera.Settings.CaptureSettings) ;if (shown == false)DialogHelper.ShowBrowserErrorMessage(this);}}
        /// <summary>
        /// Each detached entry is tested by a matcher object holding the Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsDetachedEntry (System.Guid guid){var matcher = new DetachedFormGuidMatcher() ;matcher.guid = guid ;return detachedWindows.Any(matcher.MatchesFormGuid);}
        /// <summary>
        /// Called here only after ContainsDetachedEntry or HasDetachedWindow has confirmed the
        /// entry exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DetachCameraForm GetDetachedForm (System.Guid guid){return FindDetachedWindow(guid).GetDetachedForm();}
        /// <summary>
        /// The sender is cast directly to CameraWindow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraDetached (object sender, DetachedCameraEventArgs e){DetachCameraWindow((CameraWindow.CameraWindow)sender , e);}
        /// <summary>
        /// An existing entry for the window's Guid is reused. If it already holds a form, the
        /// method returns at once; otherwise a new form is built from the saved form state. A
        /// window with no entry gets a new form and entry. The form is then shown, moved to the
        /// cursor when requested, and the thumbnail and window are told about the detach.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetachCameraWindow (CameraWindow.CameraWindow sender, DetachedCameraEventArgs e){sender.ContextMenuReInitialized += new System.EventHandler(OnCameraContextMenuReinitialized) ;DetachCameraForm form ;if (HasDetachedWindow(sender.Guid)){var entry = FindDetachedWindow(sender.Guid) ;if (entry.HasDetachedForm()) return ;form = new DetachCameraForm(e, entry.GetFormState());entry.SetDetachedForm(form);}else{form = new DetachCameraForm(e);detachedWindows.Add(CreateDetachedWindowEntry(sender , form));}SubscribeDetachedWindowEvents(form);form.Show();if (e.MoveToCursorLocation)form.MoveToCursorPosition();ThumbnailStripControl.CameraThumbnail thumbnail = GetCameraThumbnail(sender);if (thumbnail != null)thumbnail.OnCameraDetached();sender.OnDetached();}
    }
}
