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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindSelectedWindow (){return cameraWindows.FirstOrDefault(IsSelectedWindow);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindFirstWindow (){return cameraWindows.FirstOrDefault(IsCameraUnassigned);}
        /// <summary>
        /// The window whose camera has this settings id; null when no window shows that camera.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow FindWindowByCameraId (int cameraSettingsId){return cameraWindows.FirstOrDefault(window => window.Camera != null && ((CameraSettingsDecor)window.Camera.Settings).Id == cameraSettingsId);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPreviewModes (){foreach (var window in GetCameraWindows().Where(HasCamera))window.PreviewMode = GetPreviewMode(window.Camera.Settings.CaptureSettings);}
        /// <summary>
        /// Multi-page layouts and the active PLM modes use the resizable stretch mode instead of
        /// plain stretch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PreviewMode GetPreviewMode (ICameraCaptureSettings e){if (IsMultiPageLayout() || IsPlmActive())return e.ResizePreviewToFitInWindow ? PreviewMode.ResizableStretchToFit : PreviewMode.Default;return e.ResizePreviewToFitInWindow ? PreviewMode.StretchToFit : PreviewMode.Default;}
        /// <summary>
        /// Any layout other than these three counts as multi-page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsMultiPageLayout (){return layoutPanel.PreviewLayout != PreviewLayout.Symmetric && layoutPanel.PreviewLayout != PreviewLayout.Traditional && layoutPanel.PreviewLayout != PreviewLayout.Asymmetric;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPlmActive (){return layoutPanel.PlmMode == PlmMode.Contract || layoutPanel.PlmMode == PlmMode.MergeInToSecondMonitor;}
        /// <summary>
        /// Captures the current count before adding so GetRange(i, e) hands the layout only the new
        /// windows. With 4 existing windows and e = 3 it passes indexes 4 to 6. When e is 0 nothing
        /// is added and an empty range is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCameraWindows (int e){var i = cameraWindows.Count ;for (int o = 0 ; o < e ; o++) {var t = CreateCameraWindow() ;cameraWindows.Add(t) ;}layoutPanel.AddRange(cameraWindows.GetRange(i , e)) ;}
        /// <summary>
        /// The caption is the count before this window is added to the list, so the first window
        /// gets "0". Windows start hidden and fill their layout cell with no margin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CameraWindow.CameraWindow CreateCameraWindow (){var e = new CameraWindow.CameraWindow() ;e.Margin = new Padding(0) ;e.Text = cameraWindows.Count.ToString(CultureInfo.InvariantCulture) ;e.Padding = new Padding(0) ;e.Dock = DockStyle.Fill ;e.AllowDrop = false ;e.Visible = false ;return e ;}
        /// <summary>
        /// Only 1 to 3 pages get an in-view count on the strip. Any other value sets 0 and hides
        /// the strip. Page adjustments are made only in the default PLM mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLayoutCapacity (int e){switch (e) {case 1 : case 2 : case 3 :thumbnailStrip.ControlInViewCount = e;break;default :thumbnailStrip.ControlInViewCount = 0;break;}if (layoutPanel.PlmMode == PlmMode.Default) {switch (e) {case 1 : UpdatePreviewLayout();break;case 2 : UpdatePreviewLayout();break;case 3 : UpdatePreviewLayout();break;default :HideThumbnailStrip();break;}int i = cameraWindows.IndexOf(FindSelectedWindow());if (i >= 0 && i < cameraWindows.Count) {if (layoutPanel.PreviewLayout == PreviewLayout.Asymmetric || layoutPanel.PreviewLayout == PreviewLayout.Traditional) {layoutPanel.ShowPageContainingControl(cameraWindows[i] , true);}if (thumbnailStrip.Visible) {layoutPanel.ShowPageContainingControl(cameraWindows[thumbnailStrip.ControlInViewIndicatorStartIndex] , true);}}}}
        /// <summary>
        /// The add-camera link is shown only on the first empty window, and only when no camera is
        /// shown in the Symmetric layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAddCameraLink (){var e = FindFirstWindow();if (!(e != null))return;if (layoutPanel.CameraCount == 0 && layoutPanel.PreviewLayout == PreviewLayout.Symmetric)e.SetAddCameraLnkVisibility(true);else e.SetAddCameraLnkVisibility(false);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCameraSettingsRequested (object e, System.EventArgs i){var o = e as CameraWindow.CameraWindow ;if (o == null)return;DialogHelper.EditCameraSettings(this , ((CameraSettingsDecor)o.Camera.Settings).Id , ActivationMode.Default);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCameraRenameRequested (object e, System.EventArgs i){var o = e as CameraWindow.CameraWindow ;if (o == null)return;DialogHelper.RemoveCameraWithConfirmation(this , ((CameraSettingsDecor)o.Camera.Settings).Id , ((CameraSettingsDecor)o.Camera.Settings).DisplayName);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCameraPropertiesRequested (object e, System.EventArgs i){var o = e as CameraWindow.CameraWindow ;if (o == null)return;ShowCameraProperties(o.Camera);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSelectedCameraSettings (object e, System.EventArgs i){DialogHelper.EditCameraSettings(this , GetSelectedCameraId() , ActivationMode.Default);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetSelectedCameraId (){var e = CameraWindow.CameraWindow.SelectedCameraWindow.Camera ;var i = (CameraSettingsDecor)e.Settings ;return i.Id;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSelectedCameraShortcut (object e, System.EventArgs i){DialogHelper.EditCameraSettings(this , GetSelectedCameraId() , ActivationMode.Default);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraConnected (object e, CameraEventArgs i){
	        // Camera events can arrive off the UI thread, so the call is re-entered on the form's
	        // thread.
	        if (this.InvokeRequired) {
                this.Invoke(new MethodInvoker(() =>OnCameraConnected(e, i)));
                return;
  } else {            if (!hideRequested) {switch (layoutPanel.CameraCount + 1) {case 2 :if (layoutPanel.PreviewLayout != PreviewLayout.Symmetric)break;ApplyPreviewLayout(PreviewLayout.Traditional);break;case 3 :if (layoutPanel.PreviewLayout != PreviewLayout.Traditional)break;ApplyPreviewLayout(PreviewLayout.Asymmetric);break;}}ApplyCameraSettingsOnUi(i.Camera.Settings);bool o = ((CameraSettingsDecor)i.Camera.Settings).Disabled ;if (o)i.Camera.StopCapture();
// The count has 1 added because the connecting camera is not yet in the layout. Going to 2 cameras
// switches Symmetric to Traditional, and going to 3 switches Traditional to Asymmetric. Other
// layouts are left alone. A disabled camera is stopped. Capture is started only if the camera is
// not already capturing, paused or finished recording.
AddCameraWindow(i.Camera , true);UpdateMenuItemStates();SetPreviewLayout(layoutPanel.CurrentLayoutCapacity , layoutPanel.PreviewLayout);layoutPanel.ShowPageContainingControl(FindSelectedWindow() , false);SubscribeCameraEvents(i.Camera);if (!o && i.Camera.CaptureStatus != CaptureState.Capturing && i.Camera.CaptureStatus != CaptureState.Paused && i.Camera.CaptureStatus != CaptureState.RecordingComplete)((CameraMonitor2)i.Camera).StartCapture();UpdateAddCameraLink();}if (!hideRequested)UpdatePreviewLayout2();}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraSettingsChanged (object e, CameraEventArgs i){
	        // A missing camera or a camera with no preview window is ignored.
	        if (i.Camera == null)return;RefreshCameraSettingsOnUi(i.Camera.Settings);var o = FindWindowByCameraId(((CameraSettingsDecor)i.Camera.Settings).Id);
	        // A detached form for the same window is refreshed as well, so both show the new
	        // settings.
	        if (o == null)return;o.IsPreviewDisabled = ((CameraSettingsDecor)i.Camera.Settings).Disabled;o.OnCameraSettingsUpdated();if (ContainsDetachedEntry(o.Guid)) {var t = GetDetachedForm(o.Guid);t.OnCameraSettingsUpdated();}
            // There may be no thumbnail for this index, so it is null-checked. Disabling a camera
            // also stops its capture.
            o.PreviewMode = GetPreviewMode(i.Camera.Settings.CaptureSettings);int x = cameraWindows.IndexOf(o);ThumbnailStripControl.CameraThumbnail a = thumbnailStrip.GetControl(x);if (a != null)a.IsDisabled = o.IsPreviewDisabled;if (o.IsPreviewDisabled)i.Camera.StopCapture();}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraRemoved (object sender, CameraEventArgs e){
	        // The return stops the rest from also running on the calling thread after the
	        // marshalled call.
	        if (this.InvokeRequired) {
                this.Invoke((MethodInvoker)(() =>OnCameraRemoved(sender, e)));
                return ;
            }CameraWindow.CameraWindow window = FindWindowByCameraId(((CameraSettingsDecor)e.Camera.Settings).Id);
            // The order matters. RemoveThumbnailFor looks the window up by its current index, and
            // ReleaseCameraWindow then moves the window to the end of the list, which shifts every
            // later index. Full screen is left only once no cameras remain.
            if (window == null)return;CloseDetachedForm(window);RemoveThumbnailFor(window);PostCameraEventToDispatcher(e);ResubscribeCamera(e.Camera);EnableToolStripItems();ReleaseCameraWindow(window);EnableOneDisabledCamera();UpdateAddCameraLink();UpdateMenuItemStates();UpdateLayoutCapacity(layoutPanel.CurrentLayoutCapacity);if (!hideRequested)UpdatePreviewLayout2();LogCameraEvent(e);FocusSelectedCameraWindow();if (CameraManager.Cameras.Any() == false && IsInFullScreenLayout())ExitFullScreen();}
        /// <summary>
        /// Must run while the window still sits at its original index, because the thumbnail strip
        /// is addressed by that index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveThumbnailFor (CameraWindow.CameraWindow e){int i = cameraWindows.IndexOf(e) ;ThumbnailStripControl.CameraThumbnail o = thumbnailStrip.GetControl(i) ;o.KeyDown -= new KeyEventHandler(OnThumbnailKeyDown) ;thumbnailStrip.RemoveThumbnail(o) ;}
        /// <summary>
        /// The post is asynchronous on the WPF window's dispatcher. It is skipped when that window
        /// is not open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PostCameraEventToDispatcher (CameraEventArgs e){var t = new CameraEventPoster() ;t.cameraEventArgs = e ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new Action(t.RemoveCamera2));}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableToolStripItems (){
            PreviewMenuItem.Enabled = startMonitoringMenuItem.Enabled = WindowMenuItem.Enabled = SettingsMenuItem.Enabled = true ;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseCameraWindow (CameraWindow.CameraWindow e){e.AllowDrop = false ;bool i = e.IsSelected ;int o = cameraWindows.IndexOf(e) ;e.ContextMenuStripChanged -= new System.EventHandler(SyncThumbnailContextMenu) ;e.RemoveCamera();MoveWindowToEnd(e);if (i) SelectNearbyWindow(o) ;ShowSelectedWindowPage();EnableLastWindowPainting() ;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseDetachedForm (CameraWindow.CameraWindow e){if (!ContainsDetachedEntry(e.Guid))return ;DetachCameraForm i = GetDetachedForm(e.Guid) ;i.Close() ;}
        /// <summary>
        /// The window is kept rather than disposed. It is reused as an empty slot at the end of
        /// both the list and the layout, and every window's index is then refreshed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveWindowToEnd (CameraWindow.CameraWindow e){cameraWindows.Remove(e);cameraWindows.Add(e);layoutPanel.MoveControlToLastIndex(e);UpdateAllWindows();}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAllWindows (){foreach (var window in cameraWindows)UpdateCameraIndex(window);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSelectedWindowPage (){var e = FindSelectedWindow() ;if (e != null && layoutPanel.IsLayoutDetached() == false)layoutPanel.ShowPageContainingControl(e , false) ;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableLastWindowPainting (){var e = layoutPanel.GetLastCameraWindowOnCurrentPage() ;if (e.Camera != null)e.SkipPainting = false ;}
        /// <summary>
        /// An entry is written only when event logging is enabled and the event's own check passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogCameraEvent (CameraEventArgs e){var i = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled;var o = ((CameraSettingsDecor)e.Camera.Settings).Id ;if (e.GetRaiseEvent ()){if (i) LogCameraRemoved (e.Camera.Settings.DisplayName , o);}}
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDeactivate (System.EventArgs e){base.OnDeactivate(e);layoutPanel.OnFocusShiftedToAnotherForm() ;}
        /// <summary>
        /// The post is asynchronous on the WPF dispatcher, and nothing happens if the media
        /// analyzer window is not open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ApplyCameraSettingsOnUi (ICameraSettings e){var closure = new AddCameraClosure() ;closure.cameraSettings = e ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new System.Action(closure.AddCamera2));}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshCameraSettingsOnUi (ICameraSettings e){var closure = new ModifyCameraClosure() ;closure.cameraSettings = e ;if (DialogHelper.GetMediaAnalyzerWindow() != null)DialogHelper.GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new System.Action(closure.ModifyCamera2));}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogCameraRemoved (string e, int i){var o = string.Format(CultureInfo.CurrentUICulture , StringLookup.GetString(2252) , e , StringResource.Strings.Camera_was_removed) ;var t = LogEntryFactory.CreateEntry(o , LogEntryType.Information , i) ;Factory.Instance.GetEventLog().AddEntry(t) ;}
        /// <summary>
        /// At most one disabled camera is re-enabled per call, and only when the license allows
        /// more activated cameras than are enabled now. The settings are cloned and passed to
        /// UpdateCamera rather than changed in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnableOneDisabledCamera (){var e = LicenseService.Instance2().pCBFEDZRtq().NumberOfActivatedCameras;var i = CameraManager.Cameras.Count(IsCameraEnabled) ;if (LicenseService.Instance2().j2WF8JyXtP() && e > i){foreach (var camera in CameraManager.Cameras){var t = (CameraSettingsDecor) camera.Settings ;if (t.Disabled){var x = (CameraSettingsDecor) t.Clone() ;x.Disabled = false ;CameraManager.GetInstance().UpdateCamera(x);break;}}}}
        /// <summary>
        /// Tries the same index first, which after the move holds the former next window, then the
        /// next index, then the previous one. For example, after removing index 2 of 5, slot 2
        /// holds the old third window. If none of these has a camera, the active camera is cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectNearbyWindow (int e){CameraWindow.CameraWindow window = null ;if (e < cameraWindows.Count && cameraWindows[e].Camera != null)window = cameraWindows[e];else if (e + 1 >= 0 && e + 1 < cameraWindows.Count && cameraWindows[e + 1].Camera != null)window = cameraWindows[e + 1];else if (e - 1 >= 0 && cameraWindows.Count > 0 && cameraWindows[e - 1].Camera != null)window = cameraWindows[e - 1];if (window == null){SetActiveCamera(null);return ;}window.IsSelected = true ;}
        /// <summary>
        /// USB properties are shown against this form's handle, with SetCameraCycling called before and
        /// after the dialog. For IP cameras, a false result shows a browser error message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowCameraProperties (ICamera e){if (e == null)return;if (e.Settings.CaptureSettings is IUsbCameraCaptureSettings){SetCameraCycling(false);CameraPropertyProvider.DisplayCameraProperties(Handle , (IUsbCameraCaptureSettings)e.Settings.CaptureSettings);SetCameraCycling(true);}else if (e.Settings.CaptureSettings is IIPCameraCaptureSettings){var t = CameraPropertyProvider.DisplayCameraProperties((IIPCameraCaptureSettings)e.Settings.CaptureSettings) ;if (t == false)DialogHelper.ShowBrowserErrorMessage(this);}}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsDetachedEntry (System.Guid e){var matcher = new DetachedFormGuidMatcher() ;matcher.guid = e ;return detachedWindows.Any(matcher.MatchesFormGuid);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DetachCameraForm GetDetachedForm (System.Guid e){return FindDetachedWindow(e).GetDetachedForm();}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraDetached (object sender, DetachedCameraEventArgs e){DetachCameraWindow((CameraWindow.CameraWindow)sender , e);}
        /// <summary>
        /// An existing entry is reused along with its saved form state. If that entry already has
        /// an open form, nothing is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetachCameraWindow (CameraWindow.CameraWindow sender, DetachedCameraEventArgs e){sender.ContextMenuReInitialized += new System.EventHandler(OnCameraContextMenuReinitialized) ;DetachCameraForm form ;if (HasDetachedWindow(sender.Guid)){var t = FindDetachedWindow(sender.Guid) ;if (t.HasDetachedForm()) return ;form = new DetachCameraForm(e, t.GetFormState());t.SetDetachedForm(form);}else{form = new DetachCameraForm(e);detachedWindows.Add(CreateDetachedWindowEntry(sender , form));}SubscribeDetachedWindowEvents(form);form.Show();if (e.MoveToCursorLocation)form.MoveToCursorPosition();ThumbnailStripControl.CameraThumbnail thumbnail = GetCameraThumbnail(sender);if (thumbnail != null)thumbnail.OnCameraDetached();sender.OnDetached();}
    }
}
