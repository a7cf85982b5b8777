/*
 * Keeps the process-wide list of cameras and keeps that list, the SQLite-backed settings store,
 * the schedules and any listeners in step as cameras are loaded, added, updated and removed. On
 * first use the constructor reads every stored settings object and passes it through name
 * normalization, folder setup, label-level shifting and license checks. CameraFactory then builds
 * each camera and a CameraMonitor2 wraps it. The list is static and every access to it takes
 * _cameraMgrSyncRoot, and readers work on copies taken under that lock. Changes are reported
 * through the private CameraAdded, CameraUpdated and CameraRemoved events, which outside code
 * joins through the Add/Remove method pairs. A change to the general recording or temporary folder
 * reapplies folder paths to every camera.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AppNotificationManager;
using ApplicationHost;
using CameraMonitoring;
using Cameras;
using Cameras.AudioGrabber;
using Cameras.FrameGrabber;
using Cameras.Gdip;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.Controls;
using Helpers;
using Licensing;
using ScheduleServices;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using Scheduler;
using ScheduleEx;
using SettingsContract;
using Settings.DBPersisters;
using CameraScheduling;

namespace Application
{
    sealed class CameraManager : IDisposable
    {
        #region Singleton implementation

        /// <summary>
        /// Returns the single instance. The first call runs the constructor, which reads the
        /// settings store and builds every stored camera.
        /// </summary>
        internal static CameraManager GetInstance()
        {
            return _instance.Value;
        }

        static CameraManager()
        {
            // Runs once, before the first instance is built or any static member is used, so the
            // factory already has the recorder factory when cameras are created.
            CameraFactory.InitializeFactory(FrameRecorder.RecorderFactory.Instance);
        }

        CameraManager()
        {
            _applicationSettings = SettingsProvider.GetInstance();
            // Detached again by Dispose(true). The handler compares against the folder paths
            // cached at the end of this constructor.
            _applicationSettings.AddSettingsUpdated(HandleApplicationSettingsUpdate);

            _cameraPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite();

            // Cameras are built in the order the store returns them. That order decides which ones
            // count against the license limit and which keep their names when a clash is found.
            IEnumerable<ICameraSettings> cameraSettingsCollection = _cameraPersister.GetAllCameraSettings();
            int numberOfCameras = 0;
            foreach (var cameraSettings in cameraSettingsCollection)
            {
                // Runs before this camera joins _cameras, so NameExists only sees cameras loaded
                // earlier in this loop. A later stored camera with a clashing name is the one
                // renamed.
                NormalizeCameraName(cameraSettings);

                // Must follow the rename, because the recording folder is built from DisplayName.
                SetupCameraSettings(cameraSettings);

                if (MustMovePreviewTextLabelsToFront(cameraSettings))
                {
                    MovePreviewTextLabelsToFront(cameraSettings);
                }

                // When unlicensed, every camera is enabled and gets a timestamp label. When
                // licensed, enabled cameras are counted in load order, and once the count reaches
                // NumberOfActivatedCameras each further enabled camera is marked Disabled. With a
                // limit of 2 and three enabled cameras, the third is disabled. Cameras already
                // disabled are neither counted nor changed.
                if (!LicenseService.Instance2().IsLicensed())
                {
                    CameraMonitor2.AddTimestampTextLabel(cameraSettings);
                    CameraSettingsDecor settingsDecor = (CameraSettingsDecor)cameraSettings;
                    settingsDecor.Disabled = false;
                }
                else if (IsCameraSelected(cameraSettings))
                {
                    if (numberOfCameras < LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras)
                    {
                        ++numberOfCameras;
                    }
                    else
                    {
                        CameraSettingsDecor settingsDecor = (CameraSettingsDecor)cameraSettings;
                        settingsDecor.Disabled = true;
                    }
                }

                // The cast requires the factory to return an IGdipCamera for every stored setting.
                IGdipCamera camera = (IGdipCamera)CameraFactory.Instance.CreateCamera(cameraSettings);
                CameraMonitor2 originator = new CameraMonitor2(camera);

                lock (_cameraMgrSyncRoot)
                {
                    _cameras.Add(originator);
                }

                originator.ApplySettings(cameraSettings);
            }

            // These cached values are what HandleApplicationSettingsUpdate compares against to
            // detect a folder change.
            _mediaFileRecordingFolderPath = _applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
            _applicationTemporaryWorkingFolder = _applicationSettings.GetSettings().GeneralSettings.TemporaryWorkingFolder;

            // Runs after the loop, since it counts and may remove cameras from the complete list.
            UpdateCameraStatusBasedOnLicenseType();
        }

        /// <summary>
        /// Selected means not Disabled. The licensed branch of the constructor counts only selected
        /// cameras.
        /// </summary>
        private static bool IsCameraSelected(ICameraSettings settings)
        {
            return !((CameraSettingsDecor)settings).Disabled;
        }

        /// <summary>
        /// True when the lowest Level among the text labels, or the lowest among the image labels,
        /// is 0. An empty collection leaves its side null and counts as false. Text levels {0, 3}
        /// with no image labels give true.
        /// </summary>
        private static bool MustMovePreviewTextLabelsToFront(ICameraSettings settings)
        {
            IImageLabelSettings frontImageLabel = null;
            if (settings.PreviewSettings.ImageLabels.Any())
            {
                frontImageLabel =
                    settings.PreviewSettings.ImageLabels.OrderBy(lable => lable.Level).First();
            }

            ITextLabelSettings frontTextLabel = null;
            if (settings.PreviewSettings.TextLabels.Any())
            {
                frontTextLabel =
                    settings.PreviewSettings.TextLabels.OrderBy(lable => lable.Level).First();
            }

            return ((frontTextLabel != null) && (frontTextLabel.Level == 0)) || ((frontImageLabel != null) && (frontImageLabel.Level == 0));
        }

        /// <summary>
        /// Adds one to the Level of every image and text label, so a label at 0 moves to 1 and
        /// level 0 is left free. The relative order of the labels stays the same.
        /// </summary>
        private static void MovePreviewTextLabelsToFront(ICameraSettings settings)
        {
            foreach (var imageLabel in settings.PreviewSettings.ImageLabels)
            {
                ++imageLabel.Level;
            }

            foreach (var textLabel in settings.PreviewSettings.TextLabels)
            {
                ++textLabel.Level;
            }
        }

        /// <summary>
        /// Searches the Index-ordered snapshot and returns null when no camera has that Id.
        /// </summary>
        public static ICamera FindCameraById(int cameraId)
        {
            return Cameras.FirstOrDefault(camera => ((CameraSettingsDecor)camera.Settings).Id == cameraId);
        }

        /// <summary>
        /// Acts only when unlicensed and more cameras exist than NumberOfActivatedCameras. It then
        /// removes every camera after the first 16 in Index order, with the delete flag set, and
        /// RemoveCamera also unschedules those cameras and deletes their stored settings. With 20
        /// cameras, the first 16 stay and 4 are removed. No handler can be attached while this runs
        /// inside the constructor.
        /// </summary>
        void UpdateCameraStatusBasedOnLicenseType()
        {
            int numberOfCameras = 0;
            if (!LicenseService.Instance2().IsLicensed() && (Cameras.Count() > LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras))
            {
                // Enumerates the snapshot from Cameras, so RemoveCamera can change _cameras during
                // the loop.
                foreach (var camera in Cameras)
                {
                    if (numberOfCameras >= 16)
                    {
                        RemoveCamera(((CameraSettingsDecor)camera.Settings).Id, true);
                    }
                    ++numberOfCameras;
                }
            }
        }

        /// <summary>
        /// Does nothing unless a name needs fixing. A non-ANSI or already used display name
        /// (compared case-insensitively) is rebuilt, and the file name prefix is then brought in
        /// line with it where needed.
        /// </summary>
        public static void NormalizeCameraName(ICameraSettings settingToValidate)
        {
            if (AnsiConversion.IsContainNonAnsiCharacter(settingToValidate.RecordingSettings.FileNamePrefix)
                || AnsiConversion.IsContainNonAnsiCharacter(settingToValidate.DisplayName)
                || NameExists(settingToValidate.DisplayName))
            {
                // The new name comes from the capture settings with non-ANSI characters dropped,
                // falls back to "Camera" when nothing is left, and is numbered when taken. For
                // example, an empty device name with "Camera" and "Camera2" already listed yields
                // "Camera3".
                if (AnsiConversion.IsContainNonAnsiCharacter(settingToValidate.DisplayName) || NameExists(settingToValidate.DisplayName))
                {
                    string humanOptimizedName = GetCameraNameBaseOnCaptureSettings(settingToValidate);
                    string displayName = !String.IsNullOrEmpty(GetNormalCharString(humanOptimizedName)) ? GetNormalCharString(humanOptimizedName) : "Camera";
                    settingToValidate.DisplayName = NameExists(displayName) ? MakeUniqueName(displayName) : displayName;
                }

                // The prefix follows the display name when it holds non-ANSI characters or is set
                // to track the camera name. This only runs inside the outer check, so a tracking
                // prefix is not resynced when neither name needed fixing.
                if (AnsiConversion.IsContainNonAnsiCharacter(settingToValidate.RecordingSettings.FileNamePrefix) ||
                    settingToValidate.RecordingSettings.IsToUseCameraName)
                {
                    UpdateRecordingFileNamePrefix(settingToValidate);
                }
            }
        }

        private static void UpdateRecordingFileNamePrefix(ICameraSettings settingToValidate)
        {
            settingToValidate.RecordingSettings.FileNamePrefix = settingToValidate.DisplayName;
            settingToValidate.RecordingSettings.IsToUseCameraName = true;
        }

        /// <summary>
        /// An IP camera is named by its brand followed directly by its model. Any other capture
        /// settings are cast to the USB type, so any other kind throws InvalidCastException.
        /// </summary>
        private static string GetCameraNameBaseOnCaptureSettings(ICameraSettings settingToValidate)
        {
            string cameraName;
            if (settingToValidate.CaptureSettings is IIPCameraCaptureSettings)
            {
                IIPCameraCaptureSettings ipCaptureSettings = (IIPCameraCaptureSettings)settingToValidate.CaptureSettings;
                cameraName = String.Format("{0}{1}", ipCaptureSettings.BrandName, ipCaptureSettings.ModelName);
            }
            else
            {
                IUsbCameraCaptureSettings usbCaptureSettings = (IUsbCameraCaptureSettings)settingToValidate.CaptureSettings;
                cameraName = usbCaptureSettings.VideoDeviceName;
            }

            return cameraName;
        }

        public static bool NameExists(string displayName)
        {
            // Cameras is a snapshot taken under the lock, so the comparison does not see the
            // list change while it runs.
            return Cameras.ToList().Any(camera => String.Compare(camera.Settings.DisplayName, displayName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Keeps the allowed characters in order and joins them onto a null seed, so "Cam" gives
        /// "Cam". An empty input, or one with no kept characters, yields null rather than "". A
        /// null input throws ArgumentNullException from Where.
        /// </summary>
        static string GetNormalCharString(string name)
        {
            return name.Where(c => !IsNonAnsiCharacter(c)).Aggregate((string)null, (current, c) => current + c);
        }

        /// <summary>
        /// Checks a single character by passing it as a one-character string to the string-based
        /// test.
        /// </summary>
        static bool IsNonAnsiCharacter(char c)
        {
            return AnsiConversion.IsContainNonAnsiCharacter(c.ToString());
        }

        /// <summary>
        /// Appends 2, 3 and so on with invariant formatting until no listed camera has the name.
        /// "Front" with "Front2" taken gives "Front3". The bare name itself is never returned.
        /// </summary>
        public static string MakeUniqueName(string name)
        {
            int i = 2;
            string finalName;
            for (;;)
            {
                finalName = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", name, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (!NameExists(finalName))
                {
                    break;
                }

                ++i;
            }

            return finalName;
        }

        /// <summary>
        /// Sets the recording folder to the general recording root joined with DisplayName and
        /// copies the general temporary working folder. A root with non-ANSI characters first
        /// resets the shared media file settings to their defaults, which changes the application
        /// settings for all later readers too.
        /// </summary>
        void SetupCameraSettings(ICameraSettings setting)
        {
            string recordingFolder = _applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
            if (AnsiConversion.IsContainNonAnsiCharacter(recordingFolder))
            {
                _applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.SetDefaults();
            }

            // A root of "D:\Video" and a DisplayName of "Yard" give "D:\Video\Yard".
            string finalRecordingFolderPath = Path.Combine(_applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath, setting.DisplayName);
            setting.RecordingFolder = finalRecordingFolderPath;

            setting.TemporaryWorkingFolder = _applicationSettings.GetSettings().GeneralSettings.TemporaryWorkingFolder;
        }

        /// <summary>
        /// On this path the name is not normalized and no activation count is checked. Disabled
        /// takes the value that CanAddMoreCameras returns.
        /// </summary>
        internal void AddNewCamera(ICameraSettings tmpSetting)
        {
            SetupCameraSettings(tmpSetting);

            if (MustMovePreviewTextLabelsToFront(tmpSetting))
            {
                MovePreviewTextLabelsToFront(tmpSetting);
            }

            CameraSettingsDecor settingDecor = (CameraSettingsDecor)tmpSetting;

            settingDecor.DateTimeAdded = DateTime.Now;
            settingDecor.Disabled = DialogHelper.CanAddMoreCameras();

            // The store assigns the Id, and it must be set before the camera is built, because
            // every lookup by Id reads it from the settings.
            settingDecor.Id = _cameraPersister.InsertCameraSettings(settingDecor);

            ICamera camera = CameraFactory.Instance.CreateCamera(settingDecor);

            // The broadcast port and address are chosen on the created camera's settings. Those
            // settings are then cloned, and the label changes below reach the camera through
            // ApplySettings.
            camera.Settings.BroadcastingSettings.Port = DialogHelper.FindAvailablePort(settingDecor.BroadcastingSettings.Port, settingDecor);
            camera.Settings.BroadcastingSettings.BroadcastingIpAddress = DialogHelper.GetLocalIpAddressOrDefault(settingDecor.BroadcastingSettings.BroadcastingIpAddress);
            var clonedSettings = (CameraSettingsDecor)camera.Settings.Clone();
            // Timestamp labels are stripped from the clone, and one is added back only when
            // unlicensed.
            CameraMonitor2.RemoveTimestampTextLabels(clonedSettings);

            if (IsCameraLicenseTypeFree())
            {
                CameraMonitor2.AddTimestampTextLabel(clonedSettings);
            }

            camera.ApplySettings(clonedSettings);

            CameraMonitor2 wrapper = new CameraMonitor2((IGdipCamera)camera);

            lock (_cameraMgrSyncRoot)
            {
                _cameras.Add(wrapper);
            }

            // Raised after the camera is in the list, so handlers that read Cameras already see
            // it.
            OnCameraChanageEvent(wrapper);
        }

        private static bool IsCameraLicenseTypeFree()
        {
            return !LicenseService.Instance2().IsLicensed();
        }

        /// <summary>
        /// Takes a camera built elsewhere. Its own settings object gets folder paths, the added
        /// time, a Disabled state and a new store Id, and the camera is then wrapped, listed and
        /// given those settings. No label shifting or timestamp handling happens on this path.
        /// </summary>
        internal void RegisterExistingCamera(ICamera camera)
        {
            CameraSettingsDecor settingDecor = (CameraSettingsDecor)camera.Settings;

            SetupCameraSettings(settingDecor);

            settingDecor.DateTimeAdded = DateTime.Now;
            settingDecor.Disabled = DialogHelper.CanAddMoreCameras();

            settingDecor.Id = _cameraPersister.InsertCameraSettings(settingDecor);

            CameraMonitor2 wrapper = new CameraMonitor2((IGdipCamera)camera);

            lock (_cameraMgrSyncRoot)
            {
                _cameras.Add(wrapper);
            }

            wrapper.ApplySettings(settingDecor);

            OnCameraChanageEvent(wrapper);
        }

        /// <summary>
        /// Finds the listed camera with the same Id. If its settings already equal the new ones,
        /// returns without storing or raising anything. Otherwise the camera gets the new settings
        /// under the lock, the store is updated, and CameraUpdated fires outside the lock. With no
        /// matching Id, the settings are still stored but no event fires.
        /// </summary>
        internal void UpdateCamera(ICameraSettings cameraSettings)
        {
            ICamera originalCamera = null;
            lock (_cameraMgrSyncRoot)
            {
                foreach (ICamera camera in _cameras.Where(camera => ((CameraSettingsDecor)camera.Settings).Id == ((CameraSettingsDecor)cameraSettings).Id))
                {
                    if (((CameraSettingsDecor)camera.Settings).Equals(cameraSettings))
                    {
                        return; // There is absolutely nothing to update
                    }

                    camera.ApplySettings(cameraSettings);
                    originalCamera = camera;
                    break;
                }
            }

            _cameraPersister.UpdateCameraSettings(cameraSettings);

            if (originalCamera != null)
            {
                OnCameraUpdate(originalCamera);
            }
        }

        /// <summary>
        /// An unknown Id throws NullReferenceException before anything changes. The camera is
        /// unlisted under the lock so snapshots stop including it, then dropped from schedules,
        /// stopped and deleted from the store. Handlers are then notified, and the camera is
        /// disposed last so they still receive a live object.
        /// </summary>
        internal void RemoveCamera(int cameraId, bool raiseCameraDeleteEvent = true)
        {
            ICamera cameraToDelete;
            ICameraSettings cameraSettings;
            lock (_cameraMgrSyncRoot)
            {
                cameraToDelete =
                    _cameras.Where(camera => ((CameraSettingsDecor)camera.Settings).Id == cameraId).Select(
                        camera => camera).FirstOrDefault();

                if (cameraToDelete != null)
                {
                    cameraSettings = cameraToDelete.Settings;
                    _cameras.Remove(cameraToDelete);
                }
                else
                {
                    throw new NullReferenceException("Inavlid camera id ");
                }
            }

            RemoveCameraInScheduler(cameraSettings);

            StopCameraActivitiesIfStarted(cameraToDelete);

            _cameraPersister.DeleteCameraSettings(cameraSettings);

            OnCameraDelete(cameraToDelete, raiseCameraDeleteEvent);

            cameraToDelete.Dispose();
        }

        /// <summary>
        /// Recording is stopped directly only when monitoring is not running; a running monitor is
        /// stopped with StopMonitoring alone. Broadcasting is stopped whether it has started or is
        /// still pending.
        /// </summary>
        private static void StopCameraActivitiesIfStarted(ICamera cameraToDelete)
        {
            if (cameraToDelete.MonitoringStatus == MonitoringState.Running)
            {
                cameraToDelete.StopMonitoring();
            }
            else if (cameraToDelete.RecordingStatus == RecordingState.Recording)
            {
                cameraToDelete.StopRecording();
            }

            if ((cameraToDelete.BroadcastingStatus == BroadcastingState.Started) || (cameraToDelete.BroadcastingStatus == BroadcastingState.Pending))
            {
                cameraToDelete.StopBroadcasting();
            }
        }

        /// <summary>
        /// Matching schedules are first collected into a list, so replacing or removing them does
        /// not disturb the query. A schedule shared with other cameras loses only this Id and is
        /// replaced. A schedule for this camera alone is removed, with the camera's display name
        /// passed along.
        /// </summary>
        private static void RemoveCameraInScheduler(ICameraSettings cameraSetting)
        {
            List<IScheduleManager> schedulesContainingCamera = new List<IScheduleManager>();
            (from schedule in ScheduleService.GetInstance().GetSchedules() where schedule.GetSchedule().CameraIds.Contains(((CameraSettingsDecor)cameraSetting).Id) select schedule)
                .ToList()
                .ForEach(schedulesContainingCamera.Add);

            foreach (IScheduleManager scheduleManager in schedulesContainingCamera)
            {
                if (scheduleManager.GetSchedule().CameraIds.Count > 1)
                {
                    CameraSchedule schedule = scheduleManager.GetSchedule();
                    schedule.CameraIds.Remove(((CameraSettingsDecor)cameraSetting).Id);
                    ScheduleService.GetInstance().ReplaceSchedule(schedule);
                }
                else
                {
                    ScheduleService.GetInstance().RemoveSchedule(scheduleManager.GetSchedule(), true, cameraSetting.DisplayName);
                }
            }
        }

        /// <summary>
        /// Each raiser returns when no handler is attached and passes this manager as the sender.
        /// </summary>
        void OnCameraChanageEvent(ICamera camera)
        {
            if (CameraAdded == null)
            {
                return;
            }

            CameraEventArgs args = new CameraEventArgs { Camera = camera };
            CameraAdded(this, args);
        }

        void OnCameraUpdate(ICamera camera)
        {
            if (CameraUpdated == null)
            {
                return;
            }

            CameraEventArgs args = new CameraEventArgs { Camera = camera };
            CameraUpdated(this, args);
        }

        /// <summary>
        /// The raise flag reaches handlers as RaiseEvent. CameraRemoved fires either way, so
        /// handlers decide what the flag means.
        /// </summary>
        void OnCameraDelete(ICamera camera, bool raise = true)
        {
            if (CameraRemoved == null)
            {
                return;
            }

            CameraEventArgs args = new CameraEventArgs { Camera = camera };
            args.RaiseEvent = raise;
            CameraRemoved(this, args);
        }

        /// <summary>
        /// Combines flags across cameras. IsMonitoring is set when any monitor runs, and
        /// IsBroadcasting when any broadcast has started (pending does not count). IsRecording is
        /// set only for a camera that records while its monitoring is stopped. One monitoring
        /// camera plus another recording unmonitored gives IsMonitoring | IsRecording. The loop
        /// ends early once all three flags are set.
        /// </summary>
        internal static CameraAction GetCameraActions()
        {
            CameraAction cameraAction = CameraAction.None;

            // The copy is taken under the lock, so a camera added or removed meanwhile cannot
            // disturb it.
            ICamera[] cameras;
            lock (_cameraMgrSyncRoot)
            {
                cameras = _cameras.ToArray();
            }

            foreach (var camera in cameras)
            {
                if (!cameraAction.HasFlag(CameraAction.IsMonitoring))
                {
                    if (camera.MonitoringStatus == MonitoringState.Running)
                    {
                        cameraAction |= CameraAction.IsMonitoring;
                    }
                }

                if (!cameraAction.HasFlag(CameraAction.IsRecording))
                {
                    if ((camera.RecordingStatus == RecordingState.Recording)
                      && (camera.MonitoringStatus == MonitoringState.Stopped))
                    {
                        cameraAction |= CameraAction.IsRecording;
                    }
                }

                if (!cameraAction.HasFlag(CameraAction.IsBroadcasting))
                {
                    if (camera.BroadcastingStatus == BroadcastingState.Started)
                    {
                        cameraAction |= CameraAction.IsBroadcasting;
                    }
                }

                if (cameraAction.HasFlag(CameraAction.IsRecording) &&
                   cameraAction.HasFlag(CameraAction.IsMonitoring) &&
                   cameraAction.HasFlag(CameraAction.IsBroadcasting))
                {
                    break;
                }
            }

            return cameraAction;
        }


        #endregion

        #region  Public or Internal Properties

        /// <summary>
        /// Sorted by each camera's Index setting, not by insertion order or Id.
        /// </summary>
        internal static IEnumerable<ICamera> Cameras
        {
            get
            {
                List<ICamera> allCameras = null;
                lock (_cameraMgrSyncRoot)
                {
                    // The ordered copy is made inside the lock, so callers enumerate a snapshot
                    // that a camera added or removed meanwhile cannot disturb.
                    allCameras = _cameras.OrderBy(camera => ((CameraSettingsDecor)camera.Settings).Index).ToList();
                }

                return allCameras;
            }
        }

        #endregion

        #region Public or Internal methods

        /// <summary>
        /// These Add/Remove pairs are the only way outside code reaches the private events.
        /// Handlers run on whichever thread makes the change.
        /// </summary>
        public void AddCameraAdded(EventHandler<CameraEventArgs> handler)
        {
            CameraAdded += handler;
        }

        public void RemoveCameraAdded(EventHandler<CameraEventArgs> handler)
        {
            CameraAdded -= handler;
        }

        public void AddCameraUpdated(EventHandler<CameraEventArgs> handler)
        {
            CameraUpdated += handler;
        }

        public void RemoveCameraUpdated(EventHandler<CameraEventArgs> handler)
        {
            CameraUpdated -= handler;
        }

        public void AddCameraRemoved(EventHandler<CameraEventArgs> handler)
        {
            CameraRemoved += handler;
        }

        public void RemoveCameraRemoved(EventHandler<CameraEventArgs> handler)
        {
            CameraRemoved -= handler;
        }

        /// <summary>
        /// Returns true without asking when the camera with the same Id already has matching IP
        /// capture settings. Otherwise, if a camera with another Id matches on IP address, HTTP
        /// port, RTSP port and camera number, a Yes/No box is shown and only Yes returns true. With
        /// no match, returns true.
        /// </summary>
        public static bool ConfirmIpCameraAdd(ICameraSettings ipCameraSettings)
        {
            if (Cameras.Where(camera => ((CameraSettingsDecor)camera.Settings).Id == ((CameraSettingsDecor)ipCameraSettings).Id).Any(camera =>
                                                                                                                                      !IsIpCaptureSettingsDifferent(ipCameraSettings, camera.Settings)))
            {
                return true;
            }

            if (Cameras.Where(camera => ((CameraSettingsDecor)ipCameraSettings).Id != ((CameraSettingsDecor)camera.Settings).Id)
                .Any(camera => !IsIpCaptureSettingsDifferent(ipCameraSettings, camera.Settings)))
            {
                return System.Windows.Forms.MessageBox.Show(
                        String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.IPCameraAlreadyExistMessage, Environment.NewLine),
                        String.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.IPCameraAlreadyExistMessageHeading), 
                        System.Windows.Forms.MessageBoxButtons.YesNo, 
                        System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the listed camera has IP capture settings whose four fields all
        /// equal the argument's, so a USB camera always counts as different. The argument's capture
        /// settings are cast, so non-IP settings throw.
        /// </summary>
        static bool IsIpCaptureSettingsDifferent(ICameraSettings ipCameraSettings, ICameraSettings settings)
        {
            var captureSettings = settings.CaptureSettings as IIPCameraCaptureSettings;

            if ((captureSettings != null) && (captureSettings.IPAddress == ((IIPCameraCaptureSettings)ipCameraSettings.CaptureSettings).IPAddress) && (captureSettings.HttpPort == ((IIPCameraCaptureSettings)ipCameraSettings.CaptureSettings).HttpPort) && (captureSettings.RtspPort == ((IIPCameraCaptureSettings)ipCameraSettings.CaptureSettings).RtspPort) && (captureSettings.CameraNumber == ((IIPCameraCaptureSettings)ipCameraSettings.CaptureSettings).CameraNumber))
            {
                return false;
            }

            return true;
        }

        void HandleApplicationSettingsUpdate(object sender, EventArgs eventArgs)
        {
            // Compares with the values cached at construction or at the last handled change. When
            // both still match, no camera is touched.
            if (_mediaFileRecordingFolderPath.Equals(_applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath)
                && _applicationTemporaryWorkingFolder.Equals(_applicationSettings.GetSettings().GeneralSettings.TemporaryWorkingFolder))
            {
                return;
            }

            // Altering media file recording folder or temporary working folder will alter file locations of
            // all cameras when new recording will start next. That means current recording (if any) will not be altered.
            ICameraSettings cameraSettings;
            lock (_cameraMgrSyncRoot)
            {
                foreach (ICamera camera in _cameras)
                {
                    // The clone, not the camera's current settings object, goes through
                    // SetupCameraSettings and then ApplySettings.
                    cameraSettings = (ICameraSettings)camera.Settings.Clone();
                    SetupCameraSettings(cameraSettings);
                    camera.ApplySettings(cameraSettings);
                }
            }

            // Cached only after every camera has been updated. If SetupCameraSettings reset a
            // non-ANSI root, the cache holds the default path.
            _mediaFileRecordingFolderPath = _applicationSettings.GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
            _applicationTemporaryWorkingFolder = _applicationSettings.GetSettings().GeneralSettings.TemporaryWorkingFolder;
        }

        /// <summary>
        /// The lock is held while each StopCapture runs, so no camera can be added or removed
        /// meanwhile.
        /// </summary>
        public void StopAllCaptures()
        {
            lock (_cameraMgrSyncRoot)
            {
                foreach (ICamera camera in _cameras)
                {
                    camera.StopCapture();
                }
            }
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a disposing call unsubscribes and disposes the cameras; the finalizer path just
        /// sets _disposed. Any later call returns at once.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _applicationSettings.RemoveSettingsUpdated(HandleApplicationSettingsUpdate);
                lock (_cameraMgrSyncRoot)
                {
                    for (int i = 0; i < _cameras.Count; i++)
                    {
                        // Some device must be closed(fe: Std. AV device) before its application
                        // closes. If that devices are automatically closed while application
                        // closes doesn't allow to use that device afterapplication shuts down.
                        // So it is better to close the explicitly while it's dispose method is
                        // called from application. Dispose() method only called when application
                        // is being shut down.

                        _cameras[i].Dispose();
                        _cameras[i] = null;
                    }

                    // _cameras is static, so clearing it also empties what Cameras, NameExists and
                    // FindCameraById see.
                    _cameras.Clear();
                }
            }

            _disposed = true;
        }

        ~CameraManager()
        {
            Dispose(false);
        }

        #endregion

        private event EventHandler<CameraEventArgs> CameraAdded;

        private event EventHandler<CameraEventArgs> CameraUpdated;

        private event EventHandler<CameraEventArgs> CameraRemoved;

        #region Private

        /// <summary>
        /// Lazy's default thread-safe mode runs the constructor at most once, even when GetInstance
        /// is first called from several threads.
        /// </summary>
        private static readonly Lazy<CameraManager> _instance = new Lazy<CameraManager>(() => new CameraManager());
        /// <summary>
        /// Static, so the static helpers can reach the list without the instance.
        /// </summary>
        private static readonly IList<ICamera> _cameras = new List<ICamera>();
        /// <summary>
        /// Guards every read and write of _cameras in this class.
        /// </summary>
        private static readonly object _cameraMgrSyncRoot = new object();

        private readonly SettingsProvider _applicationSettings;
        private readonly ICameraSettingsPersister _cameraPersister;
        /// <summary>
        /// Folder paths from the last applied settings, used by HandleApplicationSettingsUpdate to
        /// spot a change.
        /// </summary>
        private string _mediaFileRecordingFolderPath;
        private string _applicationTemporaryWorkingFolder;
        private bool _disposed;

        #endregion
    }
}
