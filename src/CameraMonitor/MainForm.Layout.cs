/*
 * Registers the hidden-mode hotkey and checks folders and disk space, showing settings dialogs
 * when a check fails. It also records captured photos and videos in a media metadata store and
 * sizes the camera preview grid. Capture events flow through RegisterCapturedMedia into
 * AddMediaFileRecord, which takes ids from a static counter via NextFileId.
 * InitializeMetadataStore seeds that counter from the table's highest FileId and must run before
 * records are added. Layout choices come from the camera count, from paired menu items or from
 * cycling. ApplyPreviewLayout applies each choice while camera window painting is suppressed.
 */
using AppEventLog;
using ApplicationSettings;
using AuthenticationManager;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.IO;
using MediaAnalyzerCore;
using MetadataStore;
using MetadataStore.FBDB;
using PreviewLayoutManager;
using Settings.DBPersisters;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;
using Helpers;
using Application;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows.Forms;

namespace CameraMonitor
{
    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyHiddenModeHotkey()
        {
            // Candidates are tried in this order, each combined with Ctrl+Alt, and the first one
            // that registers becomes the hotkey.
            var keyboardKeys = new List<Keys>
            {
                Keys.H, Keys.S, Keys.I, Keys.C, Keys.A, Keys.B, Keys.D, Keys.E, Keys.F, Keys.G, Keys.J,
                Keys.K, Keys.L, Keys.M, Keys.N, Keys.O, Keys.P, Keys.Q, Keys.R, Keys.S, Keys.T, Keys.U,
                Keys.V, Keys.W, Keys.X, Keys.Y, Keys.F1, Keys.F2, Keys.F3, Keys.F4, Keys.F5, Keys.F6,
                Keys.F7, Keys.F8, Keys.F9, Keys.F10, Keys.F11, Keys.F12
            };

            // When no candidate registers, the method leaves without setting hotkeyConfigured or
            // writing a log entry.
            if (!TryApplyHotkey(keyboardKeys)) return;

            // This reads back the value TryApplyHotkey just stored in settings, so Control|Alt|H
            // is formatted as "Ctrl + Alt + H" for the log message.
            string hk = FormatHotkey(ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.HiddenModeHotkey);

            hotkeyConfigured = true;

            if (ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled)
            {
                var entry = new LogEntry
                {
                    DateTime = DateTime.Now,
                    Description = string.Format(StringResource.Strings.HotKeyUpdatedMessage, hk)
                };

                // The event log is switched on before the entry is added, to match the enabled
                // flag in settings.
                eventLog.Enabled = true;
                eventLog.AddEntry(entry);
            }
        }
        /// <summary>
        /// Tries each key with Ctrl+Alt and stops at the first successful registration, so at most
        /// one combination gets registered per call. The winning combination is written into the
        /// settings object from GetSettings, and ApplyHiddenModeHotkey later reads it back from
        /// there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static bool TryApplyHotkey(IEnumerable<Keys> hotkeys)
        {
            foreach (Keys key in hotkeys)
            {
                // A key whose combination fails to register, for example because it is already
                // taken, is skipped in favour of the next candidate.
                if (!TryRegisterHotkey(Keys.Control | Keys.Alt | key)) continue;

                var appSettings = ApplicationHost.SettingsProvider.GetInstance().GetSettings();

                // This keyboard key will be stored in application settings.
                appSettings.GeneralSettings.HiddenModeHotkey = Keys.Control | Keys.Alt | key;
                return true;
            }

            // This is reached only when every candidate failed, and the settings are left
            // untouched in that case.
            return false;
        }
        /// <summary>
        /// Builds a display string by testing each modifier bit in the order Ctrl, Alt, Shift. Each
        /// bit found is cleared, so ToString on the remainder names only the base key. For example,
        /// Control|Alt|F5 gives "Ctrl + Alt + F5". If only modifiers were set, the remainder is
        /// Keys.None, and Keys.Control alone gives "Ctrl + None".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static string FormatHotkey(Keys keys)
        {
            string hotkeyValue = string.Empty;

            if ((keys & Keys.Control) == Keys.Control)
            {
                // XOR clears the bit here because the test just above confirmed it is set.
                keys = keys ^ Keys.Control;
                hotkeyValue += "Ctrl + ";
            }

            if ((keys & Keys.Alt) == Keys.Alt)
            {
                keys ^= Keys.Alt;
                hotkeyValue += "Alt + ";
            }

            if ((keys & Keys.Shift) == Keys.Shift)
            {
                keys ^= Keys.Shift;
                hotkeyValue += "Shift + ";
            }

            hotkeyValue += keys.ToString();
            return hotkeyValue;
        }
        /// <summary>
        /// Returns early when no tray icon exists. Removing the double-click handler is harmless if
        /// it was never attached, because -= on an unattached delegate does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void HideTrayIcon()
        {
            if (trayIcon == null) return;
            trayIcon.Visible = false;
            trayIcon.MouseDoubleClick -= OnTrayIconDoubleClick;
        }
        /// <summary>
        /// Returns true only for a network folder whose validation result is
        /// UnableToAccessFolderMightBeNetworkJailed. A folder that is not a network folder always
        /// gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFolderReady(string folderPath)
        {
            if (NativeMethods.IsNetworkFolder(folderPath))
            {
                return IOFactory.Instance.CreateDirectoryValidator().Validate(folderPath, true, true).DirectoryValidationResultType == DirectoryValidationResultType.UnableToAccessFolderMightBeNetworkJailed;
            }

            return false;
        }
        /// <summary>
        /// Builds a three-line title from four resource strings, because the format places
        /// Environment.NewLine ({1}) between the first, second and third parts. The dialog opens on
        /// the VideoAndPhoto settings tab.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowMediaFolderNotAccessible(string folderPath)
        {
            string message = StringResource.Strings.Media_Folder_Access_Denied;

            string messageTitle = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{1}{3}",
                StringResource.Strings.Unable_to_Hide_Application_, Environment.NewLine,
                StringResource.Strings.MediaFolderNotAccessibleMessage, StringResource.Strings.PleaseSelectDefferentFolder);

            // A form with opacity below 1 is made fully opaque before the dialog appears. The same
            // step appears before every dialog in this file.
            if (Opacity < 1) Opacity = 1;

            DialogHelper.ShowConnectionCheckDialog(folderPath, messageTitle, message, 
                SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
        }
        /// <summary>
        /// Each call creates a new validator and runs a fresh validation, so results are not cached
        /// between checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFolderAccessDenied(string folderPath)
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(folderPath, true, true).DirectoryValidationResultType ==
                   DirectoryValidationResultType.UnableToAccessFolderAccessDenied;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowMediaFolderDenied(string folderPath)
        {
            string message = StringResource.Strings.Media_Folder_Access_Denied;

            string messageTitle = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{1}{3}",
                StringResource.Strings.Unable_to_Hide_Application_, Environment.NewLine,
                StringResource.Strings.AccessToMediaFolderIsDenied, StringResource.Strings.WhatWouldYouLikeToDo);

            if (Opacity < 1) Opacity = 1;

            DialogHelper.ShowConnectionCheckDialog(folderPath, messageTitle, message,
                SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
        }
        /// <summary>
        /// Combines the access-denied check with the dialog. It returns true only when the dialog
        /// was shown, so a caller can use the result to stop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private bool HandleTempFolderDenied(string folderPath)
        {
            if (IOFactory.Instance.CreateDirectoryValidator().Validate(folderPath, true, true).DirectoryValidationResultType ==
                DirectoryValidationResultType.UnableToAccessFolderAccessDenied)
            {
                ShowTempFolderDenied(folderPath);
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowTempFolderDenied(string folderPath)
        {
            // The message is two lines: the temporary folder label, then the access-denied text.
            string message = string.Format(CultureInfo.InvariantCulture, "{0}" + Environment.NewLine + "{1}",
                StringResource.Strings.TemporaryWorkingFolder, StringResource.Strings.Access_Denied);

            string messageTitle = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{1}{3}",
                StringResource.Strings.Unable_to_Hide_Application_, Environment.NewLine,
                StringResource.Strings.AccesstoTemporaryWorking_folder_is_denied, StringResource.Strings.WhatWouldYouLikeToDo);

            if (Opacity < 1) Opacity = 1;

            // Unlike the media folder dialogs, this one opens on the Advanced settings tab.
            DialogHelper.ShowConnectionCheckDialog(folderPath, messageTitle, message, SettingsForm.ApplicationSettingsTab.Advanced);
        }
        /// <summary>
        /// The comparison is inclusive, so free space of exactly Constants.OneGb already counts as
        /// low.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsDiskSpaceLow(string folderPath)
        {
            return IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(folderPath) <= Constants.OneGb;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenSettingsTab(string message, SettingsForm.ApplicationSettingsTab tab)
        {
            if (Opacity < 1) Opacity = 1;

            DialogHelper.ShowFolderCheckDialog(tab, message);
        }
        /// <summary>
        /// The tray icon is hidden before the locked state is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTrayIconDoubleClick(object sender, MouseEventArgs e)
        {
            HideTrayIcon();
            SetLockedState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
        public IMetadataStore<MediaFile> GetMetadataStore() => metadataStore;

        [MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
        private void SetMetadataStore(IMetadataStore<MediaFile> value) => metadataStore = value;

        /// <summary>
        /// Pre-increments the static counter, so the id returned is the counter's new value. After
        /// InitializeMetadataStore finds a maximum of 41, the counter is 42 and the first call
        /// returns 43. With an empty table the counter is 1 and the first call returns 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
        public static long NextFileId() => ++fileIdCounter;
        #region Intitialize and update the velues in media files for Media Analyzer

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowRecordingsAndPhotos()
        {
            // When EnsureCamerasConfigured returns false, the metadata dialog is not opened.
            if (!EnsureCamerasConfigured()) return;

            DialogHelper.ShowMediaFileMetadataDialog(this, GetMetadataStore());
        }
        /// <summary>
        /// Creates the store through the factory using the database DML manager, points it at the
        /// MediaFiles table, then seeds the id counter from that same table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeMetadataStore()
        {
            // Initialize "Media Files" metadata store.
            SetMetadataStore(MetadataStoreFactory<MediaFile>.GetInstance().GetMetadataStore(ApplicationDatabaseManager.GetDMLManager()));
            GetMetadataStore().TableName = @"MediaFiles";

            var dmlm = ApplicationDatabaseManager.GetDMLManager();
            using (var cmd = new SQLiteCommand())
            {
                cmd.CommandText = $"SELECT MAX(FileId) FROM [MediaFiles]";
				// MAX over an empty table yields SQL NULL, which arrives here as DBNull. Otherwise
				// the result is unboxed directly as a long.
				object maxId = dmlm.ExecuteScalar(cmd);

                if (maxId is DBNull) fileIdCounter = 1L;
                else fileIdCounter = (long)maxId + 1L;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void RegisterCapturedMedia(string mediaFilePath, ICameraProperties camera, MediaType mediaType, bool isTemporaryFile)
        {
            // An empty or null path ends the call before the camera settings are touched.
            if (string.IsNullOrEmpty(mediaFilePath)) return;

            // A direct cast, so camera settings of any other type throw InvalidCastException here.
            var cameraSettings = (CameraSettingsDecor)camera.Settings;

            AddMediaFileRecord(cameraSettings, mediaFilePath, mediaType, isTemporaryFile);

            // The settings are written back only on the first capture that finds
            // ShowInMediaAnalyzer false. Later captures return here without persisting anything.
            if (cameraSettings.ShowInMediaAnalyzer) return;

            cameraSettings.ShowInMediaAnalyzer = true;
            cameraSettingsPersister.UpdateCameraSettings(cameraSettings);
        }

        /// <summary>
        /// Synchronized locks on this form instance, so calls from several cameras run one at a
        /// time. That lock also covers the NextFileId call and the store insert made inside.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		private void AddMediaFileRecord(CameraSettingsDecor cameraSettingsDecor, string mediaFilePath, MediaType mediaType, bool isTemporaryFile)
        {
            // Do not add files into "media store" collection that were deleted.
            if (cameraSettingsDecor.MonitoringSettings.EnableUploadMediaFiles &&
                cameraSettingsDecor.FtpUploadSettings.AfterUploadDeleteLocalFiles && !isTemporaryFile)
            {
                // Uploading plus delete-after-upload means the local file will be removed, so
                // matching files are skipped. UploadAll skips both media types.
                if (cameraSettingsDecor.FtpUploadSettings.UploadAction == UploadAction.UploadAll) return;

                // With UploadPhotoOnly, an image is skipped but a video still gets a record.
                if (mediaType == MediaType.Image && cameraSettingsDecor.FtpUploadSettings.UploadAction == UploadAction.UploadPhotoOnly) return;

                // With UploadVideoOnly, a video is skipped but an image still gets a record.
                // Temporary files bypass this whole filter.
                if (mediaType == MediaType.Video && cameraSettingsDecor.FtpUploadSettings.UploadAction == UploadAction.UploadVideoOnly) return;
            }

            // The size is read before any id is taken, so a file that cannot be read leaves no
            // record and uses no id.
            long mediaFileSize;
            try
            {
                // A missing file raises FileNotFoundException, which derives from IOException and
                // is caught below.
                mediaFileSize = new FileInfo(mediaFilePath).Length;
            }
            catch (IOException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }

            // The record captures the camera id, creation time, name, parent folder, size and
            // media type. LogString is chosen from one of two resource strings by media type.
            var mediaFile = new MediaFile
            {
                CameraId = cameraSettingsDecor.Id,
                FileCreationDateTime = File.GetCreationTime(mediaFilePath),
                FileName = Path.GetFileName(mediaFilePath),
                FileParentFolder = Path.GetDirectoryName(mediaFilePath),
                FileSize = mediaFileSize,
                MediaFileType = mediaType,
                LogString = mediaType == MediaType.Video ? SecurityMonitorPro.Properties.Resources.EFuOUChmuI4() : SecurityMonitorPro.Properties.Resources.JQsOUIsbavH(),
                FileId = NextFileId(),
            };

            // Occurrences of Constants.SQLiteSQuote are replaced with Constants.SQLiteDQuote in
            // both the file name and the folder. Both parts need this because the path is stored
            // as two fields.
            mediaFile.FileName = mediaFile.FileName.Replace(Constants.SQLiteSQuote, Constants.SQLiteDQuote);
            mediaFile.FileParentFolder = mediaFile.FileParentFolder.Replace(Constants.SQLiteSQuote, Constants.SQLiteDQuote);

            // The result of AddMetadata is discarded.
            _ = GetMetadataStore().AddMetadata(mediaFile, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPhotoTaken(object sender, PhotoTakenEventArgs e)
        {
            // Photos taken to determine monitor capability are passed as temporary, so they skip
            // the upload-and-delete filter.
            RegisterCapturedMedia(e.FileFullName, (ICamera)sender, MediaType.Image, e.PhotoCaptureReason == PhotoCaptureReason.TakenToDetermineMonitorCapability);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRecordingCompleted(object sender, RecordingCompletedEventArgs e)
        {
            // A completed recording is treated as a permanent file and goes through the upload
            // filter.
            RegisterCapturedMedia(e.RecordingFileFullName, (ICamera)sender, MediaType.Video, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRecordingStopped(object sender, RecordingStoppedEventArgs e)
        {
            // A stopped recording is passed as temporary, so it is recorded even when its upload
            // settings would delete it.
            RegisterCapturedMedia(e.RecordingFileFullName, (ICamera)sender, MediaType.Video, true);
        }
		#endregion
        #region Media View
        /// <summary>
        /// Maps the camera count to the smallest grid in this table that holds it. For example, 7
        /// cameras give FourByTwo, no cameras give OneByOne, and anything above 24 gives
        /// EightByFour. Five and six cameras both get ThreeByTwo, so TwoByThree is never chosen
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void FitLayoutToCameraCount()
        {
            int camerasCount = CameraManager.Cameras.Count();

            switch (camerasCount)
            {
                case 0:
                case 1:
                    ApplyPreviewLayout(PreviewLayout.OneByOne);
                    break;
                case 2:
                    ApplyPreviewLayout(PreviewLayout.TwoByOne);
                    break;
                case 3:
                    ApplyPreviewLayout(PreviewLayout.ThreeByOne);
                    break;
                case 4:
                    ApplyPreviewLayout(PreviewLayout.TwoByTwo);
                    break;
                case 5:
                case 6:
                    ApplyPreviewLayout(PreviewLayout.ThreeByTwo);
                    break;
                case 7:
                case 8:
                    ApplyPreviewLayout(PreviewLayout.FourByTwo);
                    break;
                case 9:
                    ApplyPreviewLayout(PreviewLayout.ThreeByThree);
                    break;
                case 10:
                    ApplyPreviewLayout(PreviewLayout.FiveByTwo);
                    break;
                case 11:
                case 12:
                    ApplyPreviewLayout(PreviewLayout.FourByThree);
                    break;
                case 13:
                case 14:
                    ApplyPreviewLayout(PreviewLayout.SevenByTwo);
                    break;
                case 15:
                case 16:
                    ApplyPreviewLayout(PreviewLayout.FourByFour);
                    break;
                case 17:
                case 18:
                case 19:
                case 20:
                    ApplyPreviewLayout(PreviewLayout.FiveByFour);
                    break;
                case 21:
                case 22:
                case 23:
                case 24:
                    ApplyPreviewLayout(PreviewLayout.SixByFour);
                    break;
                default:
                    ApplyPreviewLayout(PreviewLayout.EightByFour);
                    break;
            }
        }

		/// <summary>
		/// Each layout has a main and an alternate menu item. Both are checked whichever one was
		/// clicked, keeping the two menus in step.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private PreviewLayout SelectLayoutFromMenu(object sender)
        {
            if (sender.Equals(Layout1AltMenuItem) || sender.Equals(Layout1MenuItem))
            {
                CheckViewMenuItem(Layout1MenuItem);
                CheckLayoutMenuItem(Layout1AltMenuItem);
                return PreviewLayout.OneByOne;
            }
            if (sender.Equals(Layout2AltMenuItem) || sender.Equals(Layout2MenuItem))
            {
                CheckViewMenuItem(Layout2MenuItem);
                CheckLayoutMenuItem(Layout2AltMenuItem);
                return PreviewLayout.TwoByOne;
            }
            if (sender.Equals(Layout3AltMenuItem) || sender.Equals(Layout3MenuItem))
            {
                CheckViewMenuItem(Layout3MenuItem);
                CheckLayoutMenuItem(Layout3AltMenuItem);
                return PreviewLayout.ThreeByOne;
            }
            if (sender.Equals(Layout4AltMenuItem) || sender.Equals(Layout4MenuItem))
            {
                CheckViewMenuItem(Layout4MenuItem);
                CheckLayoutMenuItem(Layout4AltMenuItem);
                return PreviewLayout.TwoByTwo;
            }
            // Both this pair and the next resolve to six-slot grids: Layout62 items give
            // ThreeByTwo and Layout61 items give TwoByThree.
            if (sender.Equals(Layout62AltMenuItem) || sender.Equals(Layout62MenuItem))
            {
                CheckViewMenuItem(Layout62MenuItem);
                CheckLayoutMenuItem(Layout62AltMenuItem);
                return PreviewLayout.ThreeByTwo;
            }
            if (sender.Equals(Layout61AltMenuItem) || sender.Equals(Layout61MenuItem))
            {
                CheckViewMenuItem(Layout61MenuItem);
                CheckLayoutMenuItem(Layout61AltMenuItem);
                return PreviewLayout.TwoByThree;
            }
            if (sender.Equals(Layout84AltMenuItem) || sender.Equals(Layout84MenuItem))
            {
                CheckViewMenuItem(Layout84MenuItem);
                CheckLayoutMenuItem(Layout84AltMenuItem);
                return PreviewLayout.FourByTwo;
            }
            if (sender.Equals(Layout9AltMenuItem) || sender.Equals(Layout9MenuItem))
            {
                CheckViewMenuItem(Layout9MenuItem);
                CheckLayoutMenuItem(Layout9AltMenuItem);
                return PreviewLayout.ThreeByThree;
            }
            if (sender.Equals(Layout100AltMenuItem) || sender.Equals(Layout100MenuItem))
            {
                CheckViewMenuItem(Layout100MenuItem);
                CheckLayoutMenuItem(Layout100AltMenuItem);
                return PreviewLayout.FiveByTwo;
            }
            if (sender.Equals(Layout12AltMenuItem) || sender.Equals(Layout12MenuItem))
            {
                CheckViewMenuItem(Layout12MenuItem);
                CheckLayoutMenuItem(Layout12AltMenuItem);
                return PreviewLayout.FourByThree;
            }
            if (sender.Equals(Layout140AltMenuItem) || sender.Equals(Layout140MenuItem))
            {
                CheckViewMenuItem(Layout140MenuItem);
                CheckLayoutMenuItem(Layout140AltMenuItem);
                return PreviewLayout.SevenByTwo;
            }
            if (sender.Equals(Layout16AltMenuItem) || sender.Equals(Layout16MenuItem))
            {
                CheckViewMenuItem(Layout16MenuItem);
                CheckLayoutMenuItem(Layout16AltMenuItem);
                return PreviewLayout.FourByFour;
            }
            if (sender.Equals(Layout200AltMenuItem) || sender.Equals(Layout200MenuItem))
            {
                CheckViewMenuItem(Layout200MenuItem);
                CheckLayoutMenuItem(Layout200AltMenuItem);
                return PreviewLayout.FiveByFour;
            }
            if (sender.Equals(Layout24AltMenuItem) || sender.Equals(Layout24MenuItem))
            {
                CheckViewMenuItem(Layout24MenuItem);
                CheckLayoutMenuItem(Layout24AltMenuItem);
                return PreviewLayout.SixByFour;
            }
            // Any sender not matched above falls through to EightByFour, and the Layout32 items
            // are checked.
            CheckViewMenuItem(Layout32MenuItem);
            CheckLayoutMenuItem(Layout32AltMenuItem);
            return PreviewLayout.EightByFour;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyNextLayout()
        {
            ApplyPreviewLayout(GetNextLayout());
        }
        /// <summary>
        /// Painting of camera windows is suppressed and form layout is suspended while the grid
        /// changes. The currently selected window is passed along with the new layout. Capacity is
        /// read from the panel after the switch, and padding is refreshed only in full-screen
        /// layout. Painting is re-enabled only as the last step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyPreviewLayout(PreviewLayout newLayout)
        {
            layoutPanel.SkipPaintingOfAllCameraWindows = true;
            SuspendLayout();
            layoutPanel.SetPreviewLayout(newLayout, FindSelectedWindow());
            ResumeLayout(true);
            ApplyPreviewModes();

            UpdateAddCameraLink();

            UpdateLayoutCapacity(layoutPanel.CurrentLayoutCapacity);

            if (IsInFullScreenLayout())
            {
                UpdatePreviewPadding();
            }

            // The capacity and layout passed here are the values the panel reports after the
            // change, not the requested layout.
            SetPreviewLayout(layoutPanel.CurrentLayoutCapacity, layoutPanel.PreviewLayout);
            SelectFirstVisibleCamera();

            layoutPanel.SkipPaintingOfAllCameraWindows = false;
        }

        /// <summary>
        /// Steps to the next grid size, capped at the rounded camera count. For example, with 5
        /// cameras (rounded to 6) and a current capacity of 4, the value becomes 5, which maps to
        /// ThreeByTwo. While ThreeByTwo is shown, the capacity is passed through unchanged. When
        /// another layout's capacity equals the rounded count, the cycle wraps to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private PreviewLayout GetNextLayout()
        {
            // Current number of cameras.
            int camerasCount = RoundToLayoutCapacity(CameraManager.Cameras.Count());

            // With no cameras, RoundToLayoutCapacity returns 32, so the cap is 32 rather than
            // zero.
            int layoutCapacity = layoutPanel.CurrentLayoutCapacity;

            // A capacity above the rounded count is clamped down to it.
            if (layoutCapacity > camerasCount) layoutCapacity = camerasCount;
            else if (layoutCapacity == camerasCount && layoutPanel.PreviewLayout != PreviewLayout.ThreeByTwo) layoutCapacity = 1;
            else if (layoutPanel.PreviewLayout != PreviewLayout.ThreeByTwo) layoutCapacity++;

            return ToPreviewLayout(layoutCapacity);
        }

        /// <summary>
        /// Here 5 maps to ThreeByTwo and 6 to TwoByThree, unlike FitLayoutToCameraCount. Zero,
        /// negative values and anything above 24 map to EightByFour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static PreviewLayout ToPreviewLayout(int layoutCapacity)
        {
            switch (layoutCapacity)
            {
                case 1:
                    return PreviewLayout.OneByOne;
                case 2:
                    return PreviewLayout.TwoByOne;
                case 3:
                    return PreviewLayout.ThreeByOne;
                case 4:
                    return PreviewLayout.TwoByTwo;
                case 5:
                    return PreviewLayout.ThreeByTwo;
                case 6:
                    return PreviewLayout.TwoByThree;
                case 7:
                case 8:
                    return PreviewLayout.FourByTwo;
                case 9:
                    return PreviewLayout.ThreeByThree;
                case 10:
                    return PreviewLayout.FiveByTwo;
                case 11:
                case 12:
                    return PreviewLayout.FourByThree;
                case 13:
                case 14:
                    return PreviewLayout.SevenByTwo;
                case 15:
                case 16:
                    return PreviewLayout.FourByFour;
                case 17:
                case 18:
                case 19:
                case 20:
                    return PreviewLayout.FiveByFour;
                case 21:
                case 22:
                case 23:
                case 24:
                    return PreviewLayout.SixByFour;
                default:
                    return PreviewLayout.EightByFour;
            }
        }

        /// <summary>
        /// Rounds a count up to a capacity step, so 9 gives 10 and 17 gives 20. Zero or negative
        /// counts fall to the default and give 32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static int RoundToLayoutCapacity(int camerasCount)
        {
            switch (camerasCount)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                case 5:
                case 6:
                    return 6;
                case 7:
                case 8:
                    return 8;
                case 9:
                case 10:
                    return 10;
                case 11:
                case 12:
                    return 12;
                case 13:
                case 14:
                    return 14;
                case 15:
                case 16:
                    return 16;
                case 17:
                case 18:
                case 19:
                case 20:
                    return 20;
                case 21:
                case 22:
                case 23:
                case 24:
                    return 24;
                default:
                    return 32;
            }
        }
        /// <summary>
        /// A negative wheel delta moves to the previous page. Any other delta, including zero,
        /// moves to the next page. The base call comes afterwards, so the form's MouseWheel event
        /// is still raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Swip panels.
            if (e.Delta < 0) layoutPanel.NavigateToPreviousPage();
            else layoutPanel.NavigateToNextPage();

            base.OnMouseWheel(e);
        }
		#endregion
    }
}
