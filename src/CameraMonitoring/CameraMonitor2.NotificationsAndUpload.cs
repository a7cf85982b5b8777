/*
 * Raises camera notifications and uploads recorded media for one camera monitor.
 * Email-notification events go to the base class and, for animation and video emails, are also
 * logged with the camera's display name. Static factories build error, warning and alarm
 * notifications whose messages carry clickable links bound to commands. UploadFile chooses copy or
 * move, can resize and rename photos, and hands each file to the shared upload manager under the
 * selected profile. When OnProfileUpdated has flagged that profile as changed, files are held in
 * pendingLinkEntries while a background thread connects once, makes sure the upload folder exists,
 * and then queues them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using Application;
using ApplicationHost;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.IO;
using DSUtilities.Localization;
using FileUploader;
using FtpTransferCore;
using FtpTransferCore.ClientSettings;
using Logging;
using Media;
using Monitoring2;
using RebexFtpComponent;
using RecordingSupport;
using Resources2;
using SecurityMonitorPro;
using SecurityMonitorPro.SettingsForm;
using SecurityMonitorPro.StringResource;
using Storage;
using Uploads;
namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        /// <summary>
        /// Culture is applied first because the localized Strings lookups below read the current
        /// thread's culture. Only Animation and Video emails produce a log line. Any other
        /// EmailType leaves the message empty, so nothing is written, though the base event is
        /// still raised.
        /// </summary>
        protected override void RaiseEmailNotificationStoppedEvent(EmailNotificationStoppedEventArgs e)
        {
            ApplyCurrentCulture();
            base.RaiseEmailNotificationStoppedEvent(e);
            var eventLogMessage = string.Empty;
            switch (e.EmailType)
            {
                case EmailType.Animation:
                case EmailType.Video:
                    eventLogMessage = Strings.EmailNotificationStoppedManually;
                    break;
            }

            if (!string.IsNullOrEmpty(eventLogMessage))
            {
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Thread.CurrentThread.CurrentCulture, "{0}: {1}", Camera.Settings.DisplayName, eventLogMessage), LogEntryType.Message)));
            }
        }

        /// <summary>
        /// Works like the stopped handler: same culture setup and base call, then a "DisplayName:
        /// message" entry only for Animation and Video emails.
        /// </summary>
        protected override void RaiseEmailNotificationSentEvent(EmailNotificationSentEventArgs e)
        {
            ApplyCurrentCulture();
            base.RaiseEmailNotificationSentEvent(e);
            var eventLogMessage = string.Empty;
            switch (e.EmailType)
            {
                case EmailType.Animation:
                case EmailType.Video:
                    eventLogMessage = Strings.EmailNotificationWasSent;
                    break;
            }

            if (!string.IsNullOrEmpty(eventLogMessage))
            {
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Thread.CurrentThread.CurrentCulture, "{0}: {1}", Camera.Settings.DisplayName, eventLogMessage), LogEntryType.Message)));
            }
        }

        /// <summary>
        /// The notification keeps IsFolderNotDenied as its condition. Its message offers two links:
        /// one runs ChangePermissionsCommand on the folder, and the other opens the given settings
        /// tab pointed at that folder so another one can be chosen.
        /// </summary>
        private static AccessDeniedNotification CreateAccessDeniedNotification(string folderPath, ApplicationSettingsTab tab, string message)
        {
            var changePermissionArgs = new ChangePermissionsArgs(folderPath);
            var changePermissionCommand = new ChangePermissionsCommand();
            var folderOpenAction = new FolderOpenAction();
            var settingsTabArgs = new SettingsTabCommandArgs(tab, true, folderPath);
            var selectFolderMessage = GetSelectFolderMessage(tab);

            var accessDeniedNotification = new AccessDeniedNotification(folderPath, IsFolderNotDenied)
            {
                Category = NotificationCategory.Error,
                Message = LogEntryFactory.CreateLinkedEntry(message, LogEntryType.Error, new LinkInfo[]
                {
                    CreateLinkInfo(message, Strings.ChnageItsPermission, changePermissionCommand, changePermissionArgs),
                    CreateLinkInfo(message, selectFolderMessage, folderOpenAction, settingsTabArgs)
                })
            };

            return accessDeniedNotification;
        }

        /// <summary>
        /// Builds the message from the drive's label, the formatted free space and a hint naming
        /// the settings tab to change. With withoutDiskCleanup set, only the select-drive link is
        /// offered; otherwise a disk-cleanup link for the drive comes first. HasEnoughDiskSpace is
        /// the condition given to the notification.
        /// </summary>
        private static LowDiskSpaceNotification CreateLowDiskSpaceNotification(string folderPath, ApplicationSettingsTab tab, bool withoutDiskCleanup)
        {
            var driveRoot = Path.GetPathRoot(folderPath);
            var directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
            var freeSpace = FileSystemServices.FormatBytes((decimal)directoryValidator.GetFreeDiskSpace(folderPath));

            string selectDriveMessage;
            if (tab == ApplicationSettingsTab.VideoAndPhoto)
            {
                selectDriveMessage = string.Format(Strings.SelectDifferentDriveMessage, Strings.VideoAndPhotoSettingsMessage);
            }
            else
            {
                selectDriveMessage = string.Format(Strings.SelectDifferentDriveMessage, Strings.AdvancedSettingsMessage);
            }

            // The label is read from the untrimmed root, before the trailing backslash is removed
            // below, and falls back to Strings.Local_Disk when it is empty.
            var driveLabel = GetDriveVolumeLabel(driveRoot);
            driveLabel = string.IsNullOrEmpty(driveLabel) ? Strings.Local_Disk : driveLabel;

            if (driveRoot != null)
            {
                // For example "C:\" becomes "C:", the form passed to the message and to
                // DiskCleanupArgs. GetPathRoot can return null, hence the check.
                driveRoot = driveRoot.TrimEnd('\\');
            }

            // The two format strings take different arguments: only the disk-cleanup variant
            // includes the drive root, so their placeholders do not line up.
            var message = withoutDiskCleanup
                ? string.Format(CultureInfo.CurrentUICulture, Strings.AllActionsStoppedForLowDiskSpaceMessage, driveLabel, freeSpace, Environment.NewLine, selectDriveMessage)
                : string.Format(CultureInfo.CurrentUICulture, Strings.AllActionsStoppedForLowDiskSpaceMessages, driveLabel, driveRoot, freeSpace, Environment.NewLine, selectDriveMessage);

            LinkInfo[] links;
            if (withoutDiskCleanup)
            {
                links = new LinkInfo[]
                {
                    CreateLinkInfo(message, selectDriveMessage, new FolderOpenAction(), new SettingsTabCommandArgs(tab, true, folderPath))
                };
            }
            else
            {
                links = new LinkInfo[]
                {
                    CreateLinkInfo(message, Strings.DiskCleanUP, new DiskCleanupCommand(), new DiskCleanupArgs(driveRoot)),
                    CreateLinkInfo(message, selectDriveMessage, new FolderOpenAction(), new SettingsTabCommandArgs(tab, true, folderPath))
                };
            }

            var lowDiskSpaceNotification = new LowDiskSpaceNotification(HasEnoughDiskSpace, folderPath)
            {
                Category = NotificationCategory.Error,
                Message = LogEntryFactory.CreateLinkedEntry(message, LogEntryType.Error, links)
            };

            return lowDiskSpaceNotification;
        }

        private static AudioAlarmStartedNotification CreateAudioAlarmNotification()
        {
            // The turn-off text is left-padded with spaces to twice the combined length of the two
            // headline strings, which pushes it to the right on the second line. For headline
            // lengths 20 and 18 the padded width is 76 characters; PadLeft leaves the text
            // unchanged if it is already that long.
            var message = string.Format(StringLookup.GetString(4084), Strings.AudioAlarmStarted, Strings.MotionWasDetected, Environment.NewLine,
                Strings.TurnOffAlarm.PadLeft((Strings.AudioAlarmStarted.Length + Strings.MotionWasDetected.Length) * 2));

            // IsNoAudioAlarmRunning is the condition, and the single link runs AlarmOffAction with
            // null arguments.
            var audioAlarmNotification = new AudioAlarmStartedNotification(IsNoAudioAlarmRunning)
            {
                Category = NotificationCategory.Error,
                Message = LogEntryFactory.CreateLinkedEntry(message, LogEntryType.Message, new LinkInfo[]
                {
                    CreateLinkInfo(message, Strings.TurnOffAlarm, new AlarmOffAction(), null)
                })
            };

            return audioAlarmNotification;
        }

        private static BroadcastingPortChangedNotification CreatePortConflictNotification(string ipAddress, int port)
        {
            // A warning shown for 20 seconds, with no condition callback and no links. The IP
            // address, a line break and the port fill the format placeholders in that order,
            // formatted with the invariant culture.
            var portChangedNotification = new BroadcastingPortChangedNotification(null)
            {
                Category = NotificationCategory.Warning,
                DisplayInterval = TimeSpan.FromSeconds(20),
                Message = LogEntryFactory.CreateLinkedEntry(string.Format(CultureInfo.InvariantCulture, Strings.IpPortConflictOccuredDuringBroadcastingMessage, ipAddress, Environment.NewLine, port), LogEntryType.Message, null)
            };

            return portChangedNotification;
        }

        /// <summary>
        /// Counts the recording folder as valid for every validation result except AccessDenied.
        /// </summary>
        private bool IsRecordingFolderValid(Notification notification)
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(Settings.RecordingFolder, true, true).DirectoryValidationResultType != DirectoryValidationResultType.AccessDenied;
        }

        /// <summary>
        /// The profile is resolved first with IsSelectedFtpProfile. If nothing matches, the list is
        /// reloaded from FtpProfileManager and searched with the second predicate, and if there is
        /// still no match the file is not uploaded. lastNotificationText holds the resolved profile
        /// identifier for the rest of this call and for the queueing in RunUploadWorker.
        /// </summary>
        private void UploadFile(string fileName, UploadMode recordingType)
        {
            ApplyCurrentCulture();
            // When uploads are off or monitoring is not Active, the file is skipped and
            // retryCount, the sequence counter used by BuildRenamedFileName, restarts at 1.
            if (!Settings.MonitoringSettings.EnableUploadMediaFiles || MonitoringStatus != MonitoringState.Active)
            {
                retryCount = 1;
                return;
            }

            // The profile list is cached across calls and loaded on first use.
            if (uploadProfiles == null)
            {
                uploadProfiles = FtpProfileManager.Instance.FtpUploadProfiles;
            }

            lastNotificationText = uploadProfiles.Where(IsSelectedFtpProfile).Select(GetProfileGuid).FirstOrDefault();

            if (string.IsNullOrEmpty(lastNotificationText))
            {
                uploadProfiles = null;
                uploadProfiles = FtpProfileManager.Instance.FtpUploadProfiles;
                lastNotificationText = uploadProfiles.Where(MatchesSelectedFtpProfile).Select(GetUploadProfileGuid).FirstOrDefault();
            }

            if (string.IsNullOrEmpty(lastNotificationText))
            {
                return;
            }

            // Copy is the default and is kept for any UploadAction not listed below.
            var uploadAction = ActionType.Copy;
            var deleteAfterUpload = Settings.FtpUploadSettings.AfterUploadDeleteLocalFiles;
            var name = Path.GetFileName(fileName);
            switch (Settings.FtpUploadSettings.UploadAction)
            {
                case UploadAction.Video:
                    uploadAction = deleteAfterUpload ? ActionType.Move : ActionType.Copy;
                    break;

                case UploadAction.Animation:
                    uploadAction = deleteAfterUpload ? ActionType.Move : ActionType.Copy;
                    break;

                case UploadAction.Photo:
                    var newFilePath = fileName;
                    try
                    {
                        // With resizing on, the upload source becomes a resized copy in the
                        // temporary folder. The original is deleted now if local files should be
                        // removed, and the copy is uploaded with Move whatever the delete setting.
                        if (Settings.FtpUploadSettings.ResizeImage)
                        {
                            newFilePath = ResizeImageForUpload(fileName);
                            if (deleteAfterUpload)
                            {
                                File.Delete(fileName);
                            }
                            uploadAction = ActionType.Move;
                        }

                        if (Settings.FtpUploadSettings.IsRenamePhotoFileOptionSelected)
                        {
                            // This changes only the remote file name; the local source path is
                            // unaffected.
                            name = BuildRenamedFileName();

                        }
                    }
                    catch (ExternalException e)
                    {
                        // An ExternalException with exactly this error code drops the file without
                        // uploading. Any other code propagates to the caller.
                        if (e.ErrorCode == -2147467259)
                        {
                            return;
                        }
                        throw;
                    }

                    // When resizing is off, newFilePath still holds the original path, so this
                    // assignment changes nothing.
                    fileName = newFilePath;
                    if (deleteAfterUpload)
                    {
                        uploadAction = ActionType.Move;
                    }

                    break;
            }

            // Describes one transfer: the source path, the remote folder and the remote name,
            // tagged below with the camera id and recording type.
            var fileSpecifications = new LogLinkEntry
            {
                ActionType = uploadAction,
                SourceFilePath = fileName,
                DestinationFolderPath = Settings.FtpUploadSettings.FtpFolderPath,
                DestinationFileName = name
            };
            fileSpecifications.SetCameraId(((CameraSettingsDecor)Settings).Id);
            fileSpecifications.SetRecordingType(recordingType);
            var fileSpecs = fileSpecifications;

            // Deferred path, taken only when a profile update is pending and it concerns the
            // profile chosen for this file. The entry is buffered under the list's lock. A worker
            // thread is started only if one is not already running, and later files join the same
            // buffer.
            if (ftpUploadReset && string.Compare(lastNotificationText, ftpProfileId, StringComparison.OrdinalIgnoreCase) == 0)
            {
                lock (pendingLinkEntries)
                {
                    pendingLinkEntries.Add(fileSpecs);
                }

                if (isFtpUploading)
                {
                    return;
                }

                var thread = new Thread(RunUploadWorker);
                // The worker thread gets the application's culture before it starts, and
                // RunUploadWorker also applies it.
                thread.CurrentCulture = thread.CurrentUICulture = LanguageManager.Instance.GetCurrentCultureInfo();
                // Set before Start, so this write cannot land after the worker has already cleared
                // the flag at its end.
                isFtpUploading = true;
                thread.Start();
                return;
            }

            // Normal path: queue the file under the resolved profile and start that profile's
            // uploads.
            UploadServiceLocator.GetUploadManager().QueueFile(lastNotificationText, fileSpecs);
            UploadServiceLocator.GetUploadManager().StartUploads(lastNotificationText);
        }

        /// <summary>
        /// Writes a resized copy with the same file name under TemporaryWorkingFolder, using the
        /// photo JPEG quality and the configured upload size. The using block disposes the image,
        /// which releases the source file so the caller can delete it afterwards.
        /// </summary>
        private string ResizeImageForUpload(string fileName)
        {
            var tempFilename = Path.Combine(Settings.TemporaryWorkingFolder, Path.GetFileName(fileName));

            using (var image = Image.FromFile(fileName))
            {
                var persister = ImageManager.Factory.Instance.CreateImagePersister();
                persister.Quality = Settings.PhotoSettings.JpegQuality;

                persister.Save(image, tempFilename, Settings.FtpUploadSettings.NewImageSize, false);
            }

            return tempFilename;
        }

        /// <summary>
        /// Builds the remote name from FtpUploadSettings.FileName. With MaxSequenceNumber 3,
        /// successive calls give _1, _2 and _3; then retryCount reaches 4, is reset, and _1 comes
        /// again. The timestamp format goes down to hundredths of a second. An unknown option
        /// throws.
        /// </summary>
        private string BuildRenamedFileName()
        {
            var renameOption = Settings.FtpUploadSettings.RenamePhotoFileOption;
            switch (renameOption)
            {
                case RenamePhotoFileOptions.UseCameraName:
                    return string.Format("{0}.jpg", Settings.FtpUploadSettings.FileName);

                case RenamePhotoFileOptions.AppendTimeStamp:
                    return string.Format("{0}_{1}.jpg", Settings.FtpUploadSettings.FileName,
                        DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ff"));

                case RenamePhotoFileOptions.AppendSequenceNumber:
                    if (retryCount > Settings.FtpUploadSettings.MaxSequenceNumber)
                    {
                        retryCount = 1;
                    }
                    return string.Format("{0}_{1}.jpg", Settings.FtpUploadSettings.FileName, retryCount++);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Runs on its own thread in a fixed order: build settings from ftpProfileId, connect, wait
        /// for a final status, make sure the folder exists, close and dispose the client, clear the
        /// flags, then flush the buffer.
        /// </summary>
        private void RunUploadWorker()
        {
            ApplyCurrentCulture();

            var ftporofileSettings = BuildConnectionSettings(ftpProfileId);
            ftpClient = FtpClientFactory.Instance.CreateClient(ComponentFactory.Instance, ftporofileSettings);

            SubscribeClientEvents(ftpClient);
            ftpClient.OpenConnection();

            // Blocks until OnConnectionStatusChanged reports Connected, Error or NotConnected. If
            // the connection did not succeed, the folder step is skipped, but the buffered files
            // are still queued below.
            connectionReadyEvent.WaitOne();

            if (ftpClient.ConnectionStatus == FtpTransferCore.FtpComponentContract.Enums.ConnectionStatus.Connected)
            {
                //Verify if default folder exists if not then create one
                if (!ftpClient.IsDirectoryExists(Settings.FtpUploadSettings.FtpFolderPath))
                {
                    //Create root upload folder if not exists
                    var wasCreated = ftpClient.CreateDirectory(Settings.FtpUploadSettings.FtpFolderPath);
                    if (!wasCreated)
                    {
                        // When the folder cannot be created, the camera's upload folder is
                        // switched to the root path and saved, so this upload and later ones go
                        // there.
                        Settings.FtpUploadSettings.FtpFolderPath = Strings.RootPath;
                        CameraManager.GetInstance().UpdateCamera(Settings);

                        if (IsEventLogEnabled())
                        {
                            var logMessage = string.Format(Thread.CurrentThread.CurrentUICulture, Strings.UploadToMediaFolderLocationWasUpdated, Settings.DisplayName);
                            AppEventLog.Factory.Instance.GetEventLog().AddEntry(GetEventLogEntry(logMessage));
                        }
                    }
                }
            }

            //Close connection
            ftpClient.CloseConnection();
            UnsubscribeClientEvents(ftpClient);

            ftpClient.Dispose();
            ftpClient = null;

            //reset pending upload task
            ftpUploadReset = false;
            // The flags are cleared before the flush, so UploadFile calls from here on take the
            // normal queueing path instead of buffering.
            isFtpUploading = false;

            var pendingFilesList = new List<LogLinkEntry>();
            // The buffer is copied and emptied under the lock, so UploadFile can keep adding
            // entries while the copy is queued outside it.
            lock (pendingLinkEntries)
            {
                pendingFilesList.AddRange(pendingLinkEntries);
                pendingLinkEntries.Clear();
            }

            //Queue all pending files queued for the session
            foreach (var fileSpecifications in pendingFilesList)
            {
                // Each buffered entry gets the folder path as it stands now, which may be the root
                // path set above.
                fileSpecifications.DestinationFolderPath = Settings.FtpUploadSettings.FtpFolderPath;
                UploadServiceLocator.GetUploadManager().QueueFile(lastNotificationText, fileSpecifications);
                // Here StartUploads is called without a profile identifier, unlike in UploadFile.
                UploadServiceLocator.GetUploadManager().StartUploads();
            }
            pendingFilesList.Clear();
        }

        /// <summary>
        /// Pair this with UnsubscribeClientEvents on the same client. The fingerprint handler is
        /// attached only when the client is an SftpClient.
        /// </summary>
        private void SubscribeClientEvents(IFtpClient ftpClient)
        {
            ftpClient.ValidatingCertificate += AcceptCertificate;
            ftpClient.ConnectionStatusChanged += OnConnectionStatusChanged;
            var sftpClient = ftpClient as SftpClient;

            if (sftpClient != null)
                sftpClient.ValidateFingerprint += AcceptSshFingerprint;
        }
        private static void AcceptCertificate(object sender, FtpTransferCore.FtpComponentContract.EventArgs.ValidatingCertificateEventArgs e)
        {
            // IsAccepted arrives as whether the certificate passed the system's checks, and is kept,
            // so only a certificate the system trusts is accepted.
        }

        private static void AcceptSshFingerprint(object sender, FtpTransferCore.FtpComponentContract.EventArgs.SshFingerprintEventArgs e)
        {
            e.Accept = true;
        }
        /// <summary>
        /// Any final status, success or failure, releases connectionReadyEvent so the wait in
        /// RunUploadWorker ends. Other statuses are ignored.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            switch (e.ConnectionStatus)
            {
                case FtpTransferCore.FtpComponentContract.Enums.ConnectionStatus.Connected:
                case FtpTransferCore.FtpComponentContract.Enums.ConnectionStatus.Error:
                case FtpTransferCore.FtpComponentContract.Enums.ConnectionStatus.NotConnected:
                    connectionReadyEvent.Set();
                    break;
            }
        }

        private static bool IsEventLogEnabled()
        {
            return SettingsProvider.GetInstance().GetGeneralSettings().GeneralSettings.EventLogSettings.Enabled;
        }

        private static AppEventLog.LogEntry GetEventLogEntry(string message)
        {
            return LogEntryFactory.CreateDetailEntry(message, LogEntryType.Message);
        }

        /// <summary>
        /// Sets both the culture and the UI culture of the calling thread. It is called at the
        /// start of handlers and of the worker, which may run on threads whose culture was never
        /// set.
        /// </summary>
        private static void ApplyCurrentCulture()
        {
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = LanguageManager.Instance.GetCurrentCultureInfo();
        }

        /// <summary>
        /// The port is converted with Convert.ToInt32, so a value that cannot be converted throws.
        /// Modes other than Passive and Active leave Mode at its default, and an unknown protocol
        /// throws from ConvertTransferProtocol.
        /// </summary>
        private static FtpConnectionSettings BuildConnectionSettings(string profileGuid)
        {
            var ftpProfile = (IFtpUploadProfile)FtpProfileManager.Instance.GetProfile(profileGuid);

            var ftpConnectionSettings = new FtpConnectionSettings(
                ftpProfile.Host,
                Convert.ToInt32(ftpProfile.Port),
                ftpProfile.UserName,
                ftpProfile.Password)
            {
                UseAnonymousCredential = ftpProfile.IsAnonymousLogin,
                SslMode = FtpSettingsConverter.GetSslMode(ftpProfile.SslMode)
            };

            switch (ftpProfile.Mode)
            {
                case FtpConnectionMode.Passive:
                    ftpConnectionSettings.Mode = FtpTransferCore.FtpComponentContract.Enums.FtpMode.Passive;
                    break;
                case FtpConnectionMode.Active:
                    ftpConnectionSettings.Mode = FtpTransferCore.FtpComponentContract.Enums.FtpMode.Active;
                    break;
            }

            ftpConnectionSettings.Protocol = ConvertTransferProtocol(ftpProfile);
            ftpConnectionSettings.ProxySetting = FtpSettingsConverter.GetProxySettings(ftpProfile.ProxySetting);

            return ftpConnectionSettings;
        }

        /// <summary>
        /// Maps the profile's protocol enum one to one onto the client's enum. Any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static FtpTransferCore.FtpComponentContract.Enums.TransferProtocol ConvertTransferProtocol(IFtpUploadProfile profile)
        {
            FtpTransferCore.FtpComponentContract.Enums.TransferProtocol transferProtocol;
            switch (profile.Protocol)
            {
                case TransferProtocol.Ftp:
                    transferProtocol = FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Ftp;
                    break;

                case TransferProtocol.Sftp:
                    transferProtocol = FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Sftp;
                    break;

                case TransferProtocol.Ftps:
                    transferProtocol = FtpTransferCore.FtpComponentContract.Enums.TransferProtocol.Ftps;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return transferProtocol;
        }

        private void UnsubscribeClientEvents(IFtpClient ftpClient)
        {
            ftpClient.ValidatingCertificate -= AcceptCertificate;
            ftpClient.ConnectionStatusChanged -= OnConnectionStatusChanged;
            var sftpClient = ftpClient as SftpClient;

            if (sftpClient != null)
                sftpClient.ValidateFingerprint -= AcceptSshFingerprint;
        }

        /// <summary>
        /// Records the profile and whether it was updated. UploadFile compares ftpProfileId with
        /// the selected profile, ignoring case, to decide whether to buffer files for
        /// RunUploadWorker.
        /// </summary>
        private void OnProfileUpdated(object sender, ProfileEventArgs e)
        {
            ftpUploadReset = e.IsProfileUpdated;
            ftpProfileId = e.ProfileGuid;
        }
    }
}
