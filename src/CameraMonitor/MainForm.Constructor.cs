/*
 * Builds the main monitoring window. The constructor creates its collections and services, checks
 * the desktop, license and data folder, then restores saved language, theme, window and layout
 * settings and wires global events. Startup ends through Environment.Exit whenever the desktop,
 * data folder, database or license check fails. EnsureDataFolderReady fixes the database path,
 * creates missing folders, rejects locked or inaccessible files and, for a new database, imports
 * or migrates older data; CheckDatabaseIntegrity deletes an unreadable database so a second pass
 * can rebuild it. Camera windows can move into detach forms, each tracked by a DetachedWindowEntry
 * keyed on the camera window's Guid; closing one reattaches the camera and keeps a clone of the
 * form's state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Data.SQLite;
using Microsoft.Win32;
using AppEventLog;
using ApplicationSettings;
using AuthenticationManager;
using Cameras;
using Cameras.Settings;
using CameraWindow;
using DatabaseManagerSQLite;
using DSUtilities;
using DSUtilities.IO;
using DSUtilities.Localization;
using Scheduler;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;
using Settings.DBPersisters;
using Themes;
using ThumbnailStripControl;
using ApplicationHost;
using FolderAccess;
using Helpers;
using Licensing;
using Licensing2;
using Navigation;
using Resources2;
using ScheduleServices;

namespace CameraMonitor
{
    /// <summary>
    /// Represents the main form for the SecurityMonitorPro Application.
    /// </summary>
    sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        #region Handling for the reinit event of the context menus of cameras.

        /// <summary>
        /// Forwards a camera window's rebuilt context menu strip to that camera's detach form, so
        /// both offer the same menu. The handler is removed again in ReattachCameraWindow when the
        /// detach form closes.
        /// </summary>
        private void OnCameraContextMenuReinitialized(object sender, System.EventArgs args)
        {
            CameraWindow.CameraWindow cameraWindow = (CameraWindow.CameraWindow)sender;

            // The sender's Guid is the key shared with the DetachedWindowEntry list, so this finds
            // the form that currently shows this camera.
            DetachCameraForm detachForm = GetDetachedForm(cameraWindow.Guid);

            detachForm.OnContexeMenuReInitialized(cameraWindow.ContextMenuStrip);
        }

        #endregion

        #region Private Methods
        #region Post maximzied handling.

        private bool HasDetachedWindow(Guid cameraWindowGuid)
        {
            // Entries stay in the list after their form is disposed, so this answers whether an
            // entry exists for the Guid, not whether a form is open.
            return detachedWindows.Any(entry => entry.GetFormGuid() == cameraWindowGuid);
        }

        private MainForm.DetachedWindowEntry FindDetachedWindow(Guid cameraWindowGuid)
        {
            // First throws InvalidOperationException when no entry has this Guid, so callers must
            // know an entry was created earlier.
            return
                detachedWindows.First(
                    entry =>
                    entry.GetFormGuid() == cameraWindowGuid);
        }

        /// <summary>
        /// Pairs a camera window's Guid with its new detach form; the Guid later finds the entry
        /// again in FindDetachedWindow and HasDetachedWindow.
        /// </summary>
        private static MainForm.DetachedWindowEntry CreateDetachedWindowEntry(CameraWindow.CameraWindow cameraWindow, CameraWindow.DetachCameraForm detachForm)
        {
            MainForm.DetachedWindowEntry entry = new MainForm.DetachedWindowEntry();

            entry.SetFormGuid(cameraWindow.Guid);

            entry.SetDetachedForm(detachForm);

            return entry;
        }

        /// <summary>
        /// These three subscriptions must match UnsubscribeDetachedWindowEvents exactly; a handler
        /// left attached keeps the disposed form tied to this form.
        /// </summary>
        private void SubscribeDetachedWindowEvents(DetachCameraForm detachForm)
        {
            detachForm.EditCameraRequested += new System.EventHandler(OnDetachedWindowEditRequested);

            detachForm.RemoveCameraRequested += new System.EventHandler(this.OnDetachedWindowRemoveRequested);

            detachForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnDetachedFormClosing);
        }

        #endregion

        #region Event handling functions

        /// <summary>
        /// Handles the EditCameraRequested event of the CameraDetachForm.
        /// </summary>
        /// <param name="sender">The CameraDetachForm which raised this event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDetachedWindowEditRequested(object sender, System.EventArgs args) 
        {
            // The camera is read from the sender and mapped back to its docked camera window,
            // whose Settings.Id is what the settings dialog edits.
            CameraWindow.DetachedCameraWindow detachedWindow = (CameraWindow.DetachedCameraWindow)sender;

            CameraWindow.CameraWindow cameraWindow = FindCameraWindow(detachedWindow.Camera);

            // Selecting the docked window first keeps the main form's selection on the camera
            // being edited.
            cameraWindow.IsSelected = true;

            DialogHelper.EditCameraSettings(this, cameraWindow.Camera.Settings.Id, ActivationMode.Modified);
        }

        /// <summary>
        /// Handles the RemoveCameraRequested event of the CameraDetachForm.
        /// </summary>
        /// <param name="sender">The CameraDetachForm which raised this event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDetachedWindowRemoveRequested(object sender, System.EventArgs args) 
        {
            // The same lookup as the edit handler; removal goes through a confirmation dialog that
            // also shows the camera's display name.
            CameraWindow.DetachedCameraWindow detachedWindow = (CameraWindow.DetachedCameraWindow)sender;

            CameraWindow.CameraWindow cameraWindow = FindCameraWindow(detachedWindow.Camera);

            cameraWindow.IsSelected = true;

            DialogHelper.RemoveCameraWithConfirmation(this, cameraWindow.Camera.Settings.Id, cameraWindow.Camera.Settings.DisplayName);
        }

        /// <summary>
        /// Activating a detach form makes its camera the selected one and fills the property view
        /// with that camera.
        /// </summary>
        private void OnDetachedWindowActivated(object sender, System.EventArgs args) 
        {
            SelectCameraWindow((CameraWindow.DetachedCameraWindow)sender);

            ShowCameraProperties(((CameraWindow.DetachedCameraWindow)sender).Camera);
        }

        /// <summary>
        /// FindCameraWindow throws when no docked window holds the same camera instance, so every
        /// detached window must still have its docked counterpart.
        /// </summary>
        private void SelectCameraWindow(CameraWindow.DetachedCameraWindow detachedWindow)
        {
            CameraWindow.DetachedCameraWindow selectedWindow = detachedWindow;

            CameraWindow.CameraWindow cameraWindow = FindCameraWindow(selectedWindow.Camera);

            cameraWindow.IsSelected = true;
        }

        /// <summary>
        /// SelectCameraWindow runs first so that the selection is already set when
        /// GetSelectedCameraId is read.
        /// </summary>
        private void OnDetachedWindowOpenRequested(object sender, System.EventArgs args) 
        {
            SelectCameraWindow((CameraWindow.DetachedCameraWindow)sender);

            DialogHelper.EditCameraSettings(this, GetSelectedCameraId(), ActivationMode.Modified);
        }

        /// <summary>
        /// Same steps as the open request: select the docked window, then edit the selected
        /// camera's settings as a modification.
        /// </summary>
        private void OnDetachedWindowConfigureRequested(object sender, System.EventArgs args) 
        {
            SelectCameraWindow((CameraWindow.DetachedCameraWindow)sender);

            DialogHelper.EditCameraSettings(this, GetSelectedCameraId(), ActivationMode.Modified);
        }

        /// <summary>
        /// Handles the FormClosing event of the DetachForm.
        /// </summary>
        /// <param name="sender">The DetachForm which raised this event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDetachedFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs args) 
        {
            // Any close of a detach form, whether by the user or through
            // OnCloseDetachedWindowRequested, ends here and returns the camera to the main form.
            ReattachCameraWindow((CameraWindow.DetachCameraForm)sender);
        }

        /// <summary>
        /// Returns a camera to the main form when its detach form closes. The context menu handler
        /// is removed, the thumbnail is told the camera is attached, and the camera window attaches
        /// the camera again. The entry then stores a clone of the form's state before the form is
        /// unsubscribed and disposed, because the entry's form reference is cleared afterwards. The
        /// entry stays in the list, so the stored state is still there the next time the camera is
        /// detached.
        /// </summary>
        private void ReattachCameraWindow(CameraWindow.DetachCameraForm detachForm)
        {
            CameraWindow.DetachCameraForm closingForm = detachForm;

            CameraWindow.CameraWindow cameraWindow = this.FindCameraWindow(closingForm.Camera);

            cameraWindow.ContextMenuReInitialized -= new System.EventHandler(this.OnCameraContextMenuReinitialized);

            // The thumbnail is located by the camera window's position in cameraWindows, so the
            // two collections must stay in the same order.
            ThumbnailStripControl.CameraThumbnail thumbnail = this.GetCameraThumbnail(cameraWindow);
             
            if (thumbnail != null)
            {
                thumbnail.OnCameraAttached();
            }

            cameraWindow.AttachCamera();

            MainForm.DetachedWindowEntry entry = FindDetachedWindow(cameraWindow.Guid);

            // The state is captured while the form is still alive; after DisposeDetachedForm and
            // SetDetachedForm(null) nothing else can reach it.
            entry.SetFormState(CaptureFormState(entry));

            DisposeDetachedForm(entry.GetDetachedForm());

            // Clearing the reference marks the entry as having no open form while keeping its Guid
            // and saved state.
            entry.SetDetachedForm(null);

        }
        #endregion

        #region Minimized functions

        private CameraWindow.CameraWindow FindCameraWindow(ICamera camera)
        {
            // The match is on the same camera instance, and First throws InvalidOperationException
            // when no window holds it.
            return this.GetCameraWindows().First(cameraWindow => cameraWindow.Camera == camera);
        }

        private ThumbnailStripControl.CameraThumbnail GetCameraThumbnail(CameraWindow.CameraWindow cameraWindow)
        {
            // IndexOf returns -1 for a window missing from cameraWindows; the index goes straight
            // to the thumbnail strip, and the result is checked for null by ReattachCameraWindow.
            return thumbnailStrip.GetControl(cameraWindows.IndexOf(cameraWindow));
        }

        /// <summary>
        /// Unsubscribing comes before Dispose so that no handler on this form can run against a
        /// disposed form.
        /// </summary>
        private void DisposeDetachedForm(DetachCameraForm detachForm)
        {
            this.UnsubscribeDetachedWindowEvents(detachForm);

            detachForm.Dispose();
        }

        private static DetachCameraFormState CaptureFormState(MainForm.DetachedWindowEntry entry)
        {
            // Clone gives the entry its own copy of the state, apart from the form being disposed;
            // the as cast yields null if Clone returns another type.
            return entry.GetDetachedForm().FormState.Clone() as DetachCameraFormState;
        }

        /// <summary>
        /// C# removes a delegate that has the same target and method, so these new delegates detach
        /// the handlers added in SubscribeDetachedWindowEvents.
        /// </summary>
        private void UnsubscribeDetachedWindowEvents(DetachCameraForm detachForm)
        {
            detachForm.EditCameraRequested -= new System.EventHandler(OnDetachedWindowEditRequested);

            detachForm.RemoveCameraRequested -= new System.EventHandler(this.OnDetachedWindowRemoveRequested);

            detachForm.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(OnDetachedFormClosing);
        }
        #endregion

        #region Invocation functions

        /// <summary>
        /// Closing the form raises FormClosing, which goes to OnDetachedFormClosing and from there
        /// to ReattachCameraWindow, so no reattach work is done here.
        /// </summary>
        private void OnCloseDetachedWindowRequested(object sender, System.EventArgs args) 
        {
            CameraWindow.DetachCameraForm detachForm = GetDetachedForm(((CameraWindow.CameraWindow)sender).Guid);

            detachForm.Close();
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Plain accessor for the windowState field, which SetFormWindowState writes.
        /// </summary>
        public FormWindowState GetNormalWindowState()
        {
            return windowState;
        }

        private void SetFormWindowState(FormWindowState state)
        {
            windowState = state;
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the main form.
        /// </summary>
        public MainForm(string language)
            : base()
        {
            // Collections and factory services are created before any step that can exit, so the
            // handlers and helpers called later find them ready.
            syncLock = new object();
            cameraWindows = new List<CameraWindow.CameraWindow>();

            this.appearanceMonitor = WindowsAppearanceMonitorFactory.Instance.GetWindowsAppearanceMonitor();

            detachedWindows = new List<MainForm.DetachedWindowEntry>();

            trayIcon = new NotifyIcon();
            eventLogSaveTimer = new System.Timers.Timer();
            activeProfileGuids = new List<string>();
            debounceTimers = new Dictionary<string, System.Timers.Timer>();
            baseWidth = 130;
            baseHeight = 65;
            formsToClose = new List<Form>();
            formsToHide = new List<Form>();
            scheduleManager = ScheduleManagerFactory.Instance.GetScheduleManager();

            // The startup hook and UI language run before the desktop check, so any message shown
            // by the later checks can use the chosen language.
            OnStartupPlaceholder();

            ApplyUiLanguage();

            if (!CheckDesktopExperience())
            {
                // Application.Exit only asks message loops to stop, and none runs yet inside the
                // constructor, so Environment.Exit ends the process at once.
                System.Windows.Forms.Application.Exit();
                Environment.Exit(0);
            }

            // The license is loaded here, but its result is only acted on after
            // InitializeComponent, so the error box can use this form as its owner.
            bool IsLicenseInformationLoaded = LicenseService.Instance2().Load(new LicenseFile(SecurityMonitorPro.ProductInformation.LicenseFileXmlName));

            // EnsureDataFolderReady uses fileValidator for its read and write checks, so it must
            // exist before the database steps below.
            fileValidator = IOFactory.Instance.CreateFileValidator();

            // Check whether the Database already exists and is not corrupted.
            // If the file is corrupted generate another Database.
            if (!EnsureDataFolderReady())
            {
                Environment.Exit(0);
            }
            // CheckDatabaseIntegrity returns true only after it has deleted an unreadable database
            // file; the second EnsureDataFolderReady pass then takes the missing-file branch and
            // builds a new database.
            if (CheckDatabaseIntegrity() && !EnsureDataFolderReady())
            {
                Environment.Exit(0);
            }

            // ApplyLanguage needs the settings that the database steps have just made available,
            // and it runs before InitializeComponent so the controls are built under the selected
            // culture.
            ApplyLanguage(language);

            InitializeComponent();

            if (!IsLicenseInformationLoaded)
            {
                MessageBox.Show(this, string.Format(StringLookup.GetString(56160),
                                                    StringResource.Strings.FailedToLoadLicensingInformation,
                                                    StringResource.Strings.RestartApplicationAndTryAgain),
                                @"Error Loading License Information from SMP Licensor", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                Environment.Exit(0);
            }
            else 
            {
                // The error reporter is told the registration state, and the handlers refresh it
                // on a valid license and exit the application when the trial ends.
                DSErrorReporter.ApplicationErrorReporter.GetInstance().IsRegistered = LicenseService.Instance2().IsRegistered();

                // Attach to the events of the License Manager.
                LicenseService.Instance2().AddValidLicenseFoundHandler(new EventHandler(OnLicensedInformationChanged));
                LicenseService.Instance2().AddTrialEndedHandler(new EventHandler(OnExitClicked));

                UpdateTitleForRegistration();
            }

            #region SDK & DLLs

            // On a 64-bit OS, a 32-bit process asking for the System folder is redirected to the
            // 32-bit system folder; turning redirection off lets the path reach the native system
            // folder, and the finally block turns it back on even when the step throws. Any
            // exception here is ignored so startup continues.
            IntPtr wow64Value = IntPtr.Zero;

            try
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    fileValidator.DisableWow64Redirection(ref wow64Value);
                }

                fileValidator.ApplySecurityAttributes(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"msxml6.dll"));
            }
            catch
            {
            }
            finally
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    fileValidator.RevertWow64Redirection(ref wow64Value);
                }
            }

            #endregion

            // ProductServices is set up from this product's information, and the flag records that
            // this step has finished.
            ProductServices.Instance.Initialize(CreateProductInformation());

            productServicesInitialized = true;

            renderer = new Themes.DSRenderer();
            renderer.ThemeType = ThemeStyle.Theme2003;


            // Initialize the member variables.
            eventLog = Factory.Instance.GetEventLog();
            // The event log follows the saved Enabled setting from the start; later changes come
            // through OnSettingsChanged, registered below.
            eventLog.Enabled = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled;

            #region TimerRelated Code

            eventLogSaveTimer.Elapsed += new ElapsedEventHandler(OnSaveTimerElapsed);

            #endregion

            applicationSettingsPersister = DbPersisterFactory.Instance.CreateApplicationSettingsPersister();

            SettingsProvider.GetInstance().AddSettingsChangedHandler(new EventHandler(OnSettingsChanged));

            ApplyTheme(SettingsProvider.GetInstance().GetSettings().GeneralSettings.Theme);

            // Window state, location and size are restored from the saved application state before
            // the form is shown.
            this.WindowState = SettingsProvider.GetInstance().GetSettings().ApplicationState.MainWindowState;
            this.Location = SettingsProvider.GetInstance().GetSettings().ApplicationState.MainWindowLocation;
            this.Size = SettingsProvider.GetInstance().GetSettings().ApplicationState.MainWindowSize;

            // Set the selected camera id when the application is started.
            bottomBar.SelectedCameraId = SettingsProvider.GetInstance().GetSettings().ApplicationState.EventLogSelectedCameraId;

            // Attach to the event handler.
            DSUtilities.HotKey.HotKeyManager.Instance.HotkeyPressed += new System.EventHandler<DSUtilities.HotKey.HotkeyPressedEventArgs>(OnHotkeyPressed);

            #region UI Elements
            // Set thumbnail strip height.
            if (SettingsProvider.GetInstance().GetSettings().ApplicationState.ThumbnailStripHeight >= 70
                &&
                SettingsProvider.GetInstance().GetSettings().ApplicationState.ThumbnailStripHeight <= 153)
            {
                // Only a saved height from 70 to 153 is used; anything else, such as 50 or 200,
                // falls back to 90. Either value goes through ScaleForThumbnails before being
                // applied.
                thumbnailStrip.Height = ScaleForThumbnails(SettingsProvider.GetInstance().GetSettings().ApplicationState.ThumbnailStripHeight);
            }
            else
            {
                thumbnailStrip.Height = ScaleForThumbnails(90);
            }
            #endregion

            InitializeMetadataStore();

            this.cameraSettingsPersister = DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite();

            // When the saved hidden-mode hotkey cannot be registered, ApplyHiddenModeHotkey is
            // called instead.
            if (!TryRegisterHotkey(SettingsProvider.GetInstance().GetSettings().GeneralSettings.HiddenModeHotkey))
            {
                this.ApplyHiddenModeHotkey();
            }

            DialogHelper.MainForm = this;

            // These application events are raised when a modal dialog opens or closes on this
            // thread.
            System.Windows.Forms.Application.EnterThreadModal += new EventHandler(OnEnterThreadModal);
            System.Windows.Forms.Application.LeaveThreadModal += new EventHandler(OnLeaveThreadModal);

            FtpProfileManager.Instance.NewProfileAdded += new EventHandler<ProfileEventArgs>(OnProfileAdded);

            InitializeUploadProfiles();

            // Handle space based notifications settings.
            Cameras.ValidationInformation.SpaceLimitToCheckDuringMonitoring = Constants.OneGb;
            // Monitoring checks against 1 GB of free space, and the low-disc-space notification
            // works between a 1 GB lower and a 2 GB upper limit.
            Cameras.ValidationInformation.EnableLowDiscSpaceNotificationToBeTriggered = true;
            Cameras.ValidationInformation.LowDiscSpaceNotificationLowerLimit = Constants.OneGb;
            Cameras.ValidationInformation.LowDiscSpaceNotificationUpperLimit = Constants.TwoGb;

            // The scheduler thread starts only when at least one schedule exists and the server
            // service is not stopped.
            if (ScheduleService.GetInstance().GetSchedules().ToList().Count > 0
                && !new DsServiceController.ServiceController().IsStopped(DsServiceController.ServiceType.Server))
            {
                StartSchedulerThread();
            }
            // SystemEvents.TimeChanged is a static event, so this form stays subscribed until it
            // removes the handler itself.
            SystemEvents.TimeChanged += new EventHandler(OnSystemTimeChanged);

            this.layoutSelectedByUser = SettingsProvider.GetInstance().GetSettings().ApplicationState.PreviewLayoutSelectedByUser;
            #region Initialized after MainForm is loaded and displayed.

            // Services start here only for a registered copy; otherwise only the thumbnail strip
            // is made visible.
            if (LicenseService.Instance2().IsRegistered())
            {
                InitializeServices();
            }
            else
            {
                thumbnailStrip.Visible = true;
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// A null or empty argument keeps the saved language; any other code is parsed and also
        /// written back into the settings, so it becomes the saved choice. The culture is applied
        /// only after the language manager has switched.
        /// </summary>
        private void ApplyLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                currentLanguage = SettingsProvider.GetInstance().GetSettings().GeneralSettings.Language;
            }
            else
            {
                currentLanguage = ParseLanguage(language);
                SettingsProvider.GetInstance().GetSettings().GeneralSettings.Language = currentLanguage;
            }

            LanguageManager.Instance.ChangeLanguage(currentLanguage);
            ApplyCulture();

        }

        /// <summary>
        /// Matches two-letter codes regardless of case, so "FR" and "fr" both give French. Any
        /// other code, including an unsupported one, throws ArgumentException, which leaves the
        /// constructor uncaught.
        /// </summary>
        private static ApplicationLanguage ParseLanguage(string languageString)
        {
            switch (languageString.ToLower())
            {
                case "en":
                    {
                        return ApplicationLanguage.English;
                    }
                case "fr":
                    {
                        return ApplicationLanguage.French;
                    }
                case "de":
                    {
                        return ApplicationLanguage.German;
                    }
                case "it":
                    {
                        return ApplicationLanguage.Italian;
                    }
                case "es":
                    {
                        return ApplicationLanguage.Spanish;
                    }
                case "zh":
                    {
                        return ApplicationLanguage.Chinese;
                    }
                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        private void ApplyCulture()
        {
            // The UI culture, the formatting culture and the currentCulture field all take the
            // same CultureInfo, and only for the calling thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture = LanguageManager.Instance.GetCurrentCultureInfo();
        }

        /// <summary>
        /// Returns true only when the database had to be reset. A query on the schema version is
        /// enough to show whether SQLite can read the file; a SQLiteException means it cannot, and
        /// the file is deleted.
        /// </summary>
        private bool CheckDatabaseIntegrity()
        {
            try
            {
                SQLiteCommand command = new SQLiteCommand("PRAGMA schema_version;");

                IDMLManager dmlManager = ApplicationDatabaseManager.GetDMLManager();

                dmlManager.ExecuteNonQuery(command);

                return false;
            }
            catch (SQLiteException)
            {
                ResetDatabase();
                return true;
            }
        }

        private void ResetDatabase()
        {
            // Pooled connections keep the file open, so the pool is cleared and the manager
            // disposed before the file is deleted.
            IDMLManager dmlManager = DMLManagerProxy.Instance;

            // Clears the pool so that the files held are released for them to be deleted.
            dmlManager.ClearPool();

            dmlManager.Dispose();

            // databaseFilePath is set by EnsureDataFolderReady, so that method must run before any
            // reset.
            File.Delete(databaseFilePath);
        }

        /// <summary>
        /// Returns false whenever startup must stop. On the way it sets the database path, creates
        /// missing data folders, and stops on a folder with bad access rules, missing read or write
        /// access, or a file held by another program. A missing database is created, then filled by
        /// an import or a migration.
        /// </summary>
        private bool EnsureDataFolderReady()
        {
            // Read the path of database file from the String file.
            string dataFolderPath = string.Format(@"{0}\{1}",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Security Monitor ProV4\Security Monitor ProVideoLog\");

            // The path ends with a backslash, so the last split part is empty.
            string[] pathParts = dataFolderPath.Split(new char[] { '\\' });

            string currentPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // The path is also given to ApplicationDatabaseManager, so later database calls open
            // this file.
            this.databaseFilePath =
                   Path.Combine(dataFolderPath, @"Lp747Z4CrpucGe1AKjg3HDmHI41.cypher");
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = this.databaseFilePath;

            // Read the DatabaseValues Folder Structure and create the folder structure if necessary.
            // The parts below the local application data folder start after its own parts.
            for (int index = currentPath.Split('\\').Length; index < pathParts.Count(); index++)
            {
                // If local application data splits into 5 parts, the data path splits into 8:
                // those 5, two folder names and the empty part after the last backslash. The loop
                // visits indices 5, 6 and 7; the last one only adds a trailing backslash to a
                // folder that already exists.
                currentPath += string.Format(@"\{0}", pathParts[index]);

                if (Directory.Exists(currentPath))
                {
                    if (!CheckDirectoryAccessRules(currentPath))
                    {
                        // The dialog is shown for the first folder whose access rules fail;
                        // startup then stops whatever the user chooses.
                        FolderAccessDialog folderAccessDialog = new FolderAccessDialog(currentPath);
                        
                        try
                        {
                            folderAccessDialog.ShowDialog(this);
                        }
                        finally
                        {
                            folderAccessDialog?.Dispose();
                        }

                        return false;
                    }
                }
                else
                {
                    Directory.CreateDirectory(currentPath);
                }
            }

            if (!File.Exists(databaseFilePath))
            {
                // A new database is prepared first; the data filled in afterwards comes from the
                // command line or from older files.
                if (!EnsureDatabaseReady(databaseFilePath))
                {
                    return false;
                }

                string[] commandLineArgs = Environment.GetCommandLineArgs();

                int commandCode;
                // Importing happens only when exactly two arguments follow the program path, the
                // first parses as an integer equal to 41, and the second gives the import path.
                if (commandLineArgs.Length == 3 && int.TryParse(commandLineArgs[1], out commandCode)
                    && commandCode == 41)
                {
                    string importPath = commandLineArgs[2];

                    return ImportIpcvCameras(importPath);
                }

                return MigrateLegacyData(databaseFilePath);
            }

            // Ensure proper permissions are granted.
            if (!fileValidator.HasReadAccessToFile(databaseFilePath) || !fileValidator.HasWriteAccessToFile(databaseFilePath))
            {
                // Without both read and write access the database cannot be used, so the user is
                // warned, and on OK the folder holding the file is opened.
                DialogResult dialogResult = MessageBox.Show(this, string.Format(CultureInfo.InstalledUICulture, StringResource.Strings.AccesDeniedMessageForDatabaseFile,
                                Environment.NewLine), StringResource.Strings.Access_Denied, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (dialogResult == DialogResult.OK)
                {
                    // Open the parent folder and and select the databasefile. 
                    new FileSystemServices().OpenContainingFolder(databaseFilePath);
                }

                return false;
            }

            // Check whether the database is in use by some other application.
            if (IsFileLocked(databaseFilePath))
            {
                // A file another program holds open cannot be opened here, so the startup dialog
                // is shown and startup stops.
                ShowStartupDialog();
                return false;
            }

            return EnsureDatabaseReady(databaseFilePath);
        }

        /// <summary>
        /// Opening with FileShare.None fails with IOException while any other handle is open on the
        /// file; the stream is closed at once. Other exception types are not caught and reach the
        /// caller.
        /// </summary>
        private static bool IsFileLocked(string pathToFile)
        {
            try
            {
                using (FileStream fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }

                return false;
            }
            catch (IOException)
            {
                // The database is in use by some other application.
                return true;
            }
        }

        /// <summary>
        /// Looks in the data folder for the two older database files. When both exist,
        /// ChooseDatabaseMigration handles them and the result is true. Otherwise the newer .s3db
        /// file is migrated, a failed migration reinitializes the database and goes on to the older
        /// .sdf file, and with neither file the outcome depends on whether the parent data folder
        /// exists.
        /// </summary>
        private bool MigrateLegacyData(string databaseFilePath)
        {
            // For backward compatibility check whether it exists for previous versions also.
            string ApplicationDataBackupLocation1 = string.Format(@"{0}\{1}",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Security Monitor ProV4\Security Monitor ProVideoLog\SMPVideosUsingIpCameras.sdf");

            bool ApplicationDataBackupFileExists1 = File.Exists(ApplicationDataBackupLocation1);

            string ApplicationDataBackupLocation2 = string.Format(@"{0}\{1}",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Security Monitor ProV4\Security Monitor ProVideoLog\SMPVideosUsingIpCameras.s3db");

            bool ApplicationDataBackupFileExists2 = File.Exists(ApplicationDataBackupLocation2);

            string ApplicationDataBackupDirectory = string.Format(@"{0}\{1}",
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Security Monitor ProV4\");

            bool ApplicationDataBackupFolderExists = Directory.Exists(ApplicationDataBackupDirectory);

            // All three tests must hold before ChooseDatabaseMigration runs; this path always
            // returns true.
            if (ApplicationDataBackupFileExists1)
            {
                if (ApplicationDataBackupFileExists2)
                {
                    if (ApplicationDataBackupFolderExists)
                    {
                        ChooseDatabaseMigration(ApplicationDataBackupLocation2, ApplicationDataBackupLocation1, ApplicationDataBackupDirectory);
                        return true;
                    }
                }
            }
            
            try
            {
                if (ApplicationDataBackupFileExists2)
                {
                    return MigrateAllSettings(ApplicationDataBackupLocation2);
                }
            }
            catch (Exception)
            {
                // After a failed migration the database is initialized fresh, and the .sdf check
                // below still runs.
                Settings.DBPersisters.ApplicationDatabaseManager.InitializeDatabase();
            }

            if (ApplicationDataBackupFileExists1)
            {
                return MigrateLegacyDatabase(ApplicationDataBackupLocation1);
            }

            // Without the parent data folder there is nothing to import, so only a ready database
            // is needed.
            if (!ApplicationDataBackupFolderExists)
            {
                return EnsureDatabaseReady(databaseFilePath);
            }

            // The parent data folder exists but holds neither older file, so cameras are imported
            // from that folder.
            return ImportIpcvCameras(ApplicationDataBackupDirectory);
        }

    }
}
