/*
 * Startup and UI upkeep for the main window: the code picks which of three stored setting sources
 * to import from, checks the OS and the database, applies language and theme, and keeps menu check
 * marks and enabled states in step with camera and layout state. ChooseDatabaseMigration compares
 * file times and sends control to one of three import paths, which feed cameras, settings,
 * schedules and profiles into shared singleton managers. The legacy and IPCV import paths fall
 * back to ApplicationDatabaseManager.InitializeDatabase when they fail. The layout helpers clear a
 * whole menu before checking one item, so only one layout shows as checked in each menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CameraMonitor
{
    internal sealed partial class MainForm : Form, AuthenticationManager.IAuthenticator, AuthenticationManager.ILockable
    {
        #region Application Startup

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ChooseDatabaseMigration(string dbFP, string xmlFilePath, string ipcvFolderPath)
        {
            // The three times are held as OLE Automation dates so they can be compared as plain
            // numbers; the newest source wins, and ties favour the database file, then the XML
            // file, then the IPCV folder.
            double dbDouble;
            double xmlDouble;
            double ipcvDouble;
            DateTime dtForDB = System.IO.File.GetLastWriteTime(dbFP);
            dbDouble = dtForDB.ToOADate();
            DateTime dtForXml = System.IO.File.GetLastWriteTime(xmlFilePath);
            xmlDouble = dtForXml.ToOADate();
            ipcvDouble = GetLatestWriteTimeSafe(ipcvFolderPath);
            // Example: db 45000.5, xml 45000.2, ipcv 45001.0 gives db >= xml but db < ipcv, so the
            // IPCV folder is imported. The return values of the chosen import are not used here.
            if (dbDouble >= xmlDouble)
            {
                if (dbDouble >= ipcvDouble)
                {
                    MigrateAllSettings(dbFP);
                }
                else
                    ImportIpcvCameras(ipcvFolderPath);
            }
            else
            {
                if (xmlDouble >= ipcvDouble)
                    MigrateLegacyDatabase(xmlFilePath);
                else
                    ImportIpcvCameras(ipcvFolderPath);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetLatestWriteTimeSafe(string folderPath)
        {
            // An OA date of 0 is 30 Dec 1899, so any real file time beats this value and an
            // unreadable folder never wins the comparison in ChooseDatabaseMigration.
            double latestTime = 0;
            try
            {
                latestTime = GetLatestFileWriteTime(folderPath);
            }
            catch (Exception)
            {
                // Any failure to list or read the folder yields 0.
                return latestTime;
            }

            return latestTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetLatestFileWriteTime(string folderPath)
        {
            // Starting at 0 means an empty folder also reports 0. A file whose time lies before 30
            // Dec 1899 (a negative OA date) is never picked.
            double latestTime = 0;
            string[] files = System.IO.Directory.GetFiles(folderPath);
            double currentTime;
            // Each file's last write time is fetched lazily as the loop advances. The >= test
            // keeps the running maximum, so the result is the newest time among all files.
            foreach (DateTime dt in files.Select(System.IO.File.GetLastWriteTime))
            {
                currentTime = dt.ToOADate();
                if (currentTime >= latestTime)
                {
                    latestTime = currentTime;
                }
            }

            return latestTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool MigrateAllSettings(string dbFilePath)
        {
            // Runs the five imports in a fixed order with no try/catch of its own. An exception
            // from any step stops the later steps and reaches the caller. The method only returns
            // when every step finished, and then it returns true.
            ImportCameraSettings(dbFilePath);
            ApplyApplicationSettings(dbFilePath);
            ImportSchedules(dbFilePath);
            ImportFtpProfiles(dbFilePath);
            CopyMediaFiles(dbFilePath);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CopyMediaFiles(string dbFilePath)
        {
            // The persister is built on the given database path, and its bulk copy does the whole
            // media transfer in one call.
            Settings.DBPersisters.FBDBPersisters.MediaFilePersisterUsingFBDB mediaFilePersister = new Settings.DBPersisters.FBDBPersisters.MediaFilePersisterUsingFBDB(dbFilePath);
            mediaFilePersister.SqliteBulkCopy();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ImportFtpProfiles(string dbFilePath)
        {
            // Every profile read from the database is added in turn to the shared FTP profile
            // manager. An exception from AddProfile stops the loop, and the profiles already added
            // stay added.
            Cameras.Settings.IProfilePersister profilePersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateFBDBProfilePersister(dbFilePath);
            IEnumerable<FileUploader.IUploadProfile> profiles = profilePersister.GetAllProfiles();
            foreach (FileUploader.IUploadProfile iUploadProfile in profiles)
            {
                SecurityMonitorPro.FtpProfileManager.Instance.AddProfile(iUploadProfile);
            }

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ApplyApplicationSettings(string dbFilePath)
        {
            // The persister is disposed once the settings are read. The settings object it
            // returned is then handed to the shared settings provider, replacing whatever settings
            // the provider held.
            using (ApplicationSettings.IApplicationSettingsPersister settingsPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateSMP5XApplicationSettingsPersister(dbFilePath))
            {
                ApplicationSettings.IApplicationSettings appSettings = settingsPersister.GetApplicationSettings();
                ApplicationHost.SettingsProvider.GetInstance().SetApplicationSettings(appSettings);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ImportCameraSettings(string dbFilePath)
        {
            IEnumerable<Cameras.Settings.ICameraSettings> cameraSettingsList;
            // The persister is disposed before the list is walked, so the list is used after the
            // using block has closed.
            using (Cameras.Settings.ICameraSettingsPersister cameraSettingsPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateFBDBCreateCameraSettingsPersister(dbFilePath))
            {
                cameraSettingsList = cameraSettingsPersister.GetAllCameraSettings();
            }
            {

                // Counts only cameras that were added. Stops after the 16th success, so with 20
                // entries where the 2nd throws, entries 1 and 3 to 17 are added and 18 to 20 are
                // skipped.
                int importedCount = 0;
                if (cameraSettingsList != null)
                    foreach (Cameras.Settings.ICameraSettings cameraSettings in cameraSettingsList)
                    {
                        // A camera that fails to add is silently skipped and does not use up one
                        // of the 16 slots.
                        try
                        {
                            Application.CameraManager.GetInstance().AddNewCamera(cameraSettings);
                            if (++importedCount == 16)
                                break;
                        }
                        catch (Exception) { }
                    }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ImportSchedules(string dbFilePath)
        {
            // Every schedule is passed to the shared schedule service. No exception is caught, so
            // a failure propagates out through MigrateAllSettings.
            Scheduler.SchedulePersister schedulePersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateFBDBSchedulePersister(dbFilePath);
            foreach (ScheduleEx.CameraSchedule cs in schedulePersister.GetAllSchedules())
            {
                ScheduleServices.ScheduleService.GetInstance().AddSchedule(cs);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool MigrateLegacyDatabase(string legacyDbPath)
        {
            // The outer try catches failures from creating or reading either persister and from
            // applying settings. Any such failure ends in a fresh database initialisation, whose
            // result is returned instead of true.
            try
            {
                IEnumerable<Cameras.Settings.ICameraSettings> cameraSettingsList;
                using (Cameras.Settings.ICameraSettingsPersister cameraSettingsPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateOldCameraSettingsPersister(legacyDbPath))
                {
                    cameraSettingsList = cameraSettingsPersister.GetAllCameraSettings();
                }
                // The same 16-success cap and per-camera swallow of exceptions as in
                // ImportCameraSettings.
                int importedCount = 0;
                if (cameraSettingsList != null)
                    foreach (Cameras.Settings.ICameraSettings csSetObj in cameraSettingsList)
                    {

                        try
                        {
                            Application.CameraManager.GetInstance().AddNewCamera(csSetObj);
                            if (++importedCount == 16)
                                break;
                        }
                        catch (Exception) { }
                    }
                // Application settings are read only after the camera loop, so a failure here
                // still leaves the imported cameras added.
                using (ApplicationSettings.IApplicationSettingsPersister rsSetPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateOldApplicationSettingsPersister(legacyDbPath))
                {
                    ApplicationSettings.IApplicationSettings appSettings = rsSetPersister.GetApplicationSettings();
                    ApplicationHost.SettingsProvider.GetInstance().SetApplicationSettings(appSettings);
                }

                return true;
            }
            catch (Exception)
            {
                return Settings.DBPersisters.ApplicationDatabaseManager.InitializeDatabase();
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ImportIpcvCameras(string ipcvFolderPath)
        {
            // Unlike the other camera imports, this path has no per-camera catch and no 16-camera
            // cap. The first camera that fails ends the import and falls through to database
            // initialisation.
            try
            {
                IEnumerable<Cameras.Settings.ICameraSettings> cameraSettingsList;
                using (Cameras.Settings.ICameraSettingsPersister cameraSettingsPersister = Settings.DBPersisters.DbPersisterFactory.Instance.CreateIPCVCameraSettingsPersister(ipcvFolderPath))
                {
                    cameraSettingsList = cameraSettingsPersister.GetAllCameraSettings();
                }
                foreach (Cameras.Settings.ICameraSettings camSetObj in cameraSettingsList)
                {
                    Application.CameraManager.GetInstance().AddNewCamera(camSetObj);
                }
                return true;
            }
            catch (Exception)
            {
                return Settings.DBPersisters.ApplicationDatabaseManager.InitializeDatabase();

            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool EnsureDatabaseReady(string databasePath)
        {
            // A false result from initialisation shows the modal error dialog before returning.
            // The caller gets false either way and must not go on with startup in that case.
            if (!Settings.DBPersisters.ApplicationDatabaseManager.InitializeDatabase())
            {
                ShowStartupDialog();
                return false;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowStartupDialog()
        {
            // The dialog is owned by this form and blocks until closed, and the using block
            // disposes it afterwards.
            using (Dialogs.DatabaseErrorDialog frmDbEr = new Dialogs.DatabaseErrorDialog())
            {
                frmDbEr.ShowDialog(this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CheckDirectoryAccessRules(string directoryPath)
        {
            IEnumerable<System.Security.AccessControl.FileSystemAccessRule> fileSystemAccessRules;
            try
            {
                // Reads both explicit and inherited rules, with identities given as security
                // identifiers, and casts each rule to a file-system rule.
                fileSystemAccessRules = System.IO.Directory.GetAccessControl(directoryPath)
                .GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier))
                .Cast<System.Security.AccessControl.FileSystemAccessRule>();
            }
            catch (PlatformNotSupportedException)
            {
                // Without access-control lists (Mono) there is no rule to deny access.
                return true;
            }

            // The directory passes only when IsNotDenyRule accepts every rule. All returns true
            // for an empty rule set.
            return fileSystemAccessRules.All(IsNotDenyRule);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckDesktopExperience()
        {
            // Prompting only happens on a server build where feature 35 is absent. Every other
            // machine passes straight through with true.
            if (IsWindowsServer() && !IsWindowsFeatureInstalled(35))
            {
                bool NotDisableDE = false;
                using (SecurityMonitorPro.CustomMessageBoxes.DesktopExperienceDisabledDialog disabledDE = new SecurityMonitorPro.CustomMessageBoxes.DesktopExperienceDisabledDialog())
                {
                    System.Windows.Forms.DialogResult dialogResult = disabledDE.ShowDialog(this);
                    // Answering Yes sets skipExitChecks, shows the progress dialog modally and
                    // returns false. Any other answer also returns false, through NotDisableDE, so
                    // this branch never lets startup continue.
                    if (dialogResult == DialogResult.Yes)
                    {
                        using (SecurityMonitorPro.CustomMessageBoxes.EnableDesktopExperienceProgressDialog progDlg = new SecurityMonitorPro.CustomMessageBoxes.EnableDesktopExperienceProgressDialog())
                        {
                            skipExitChecks = true;
                            progDlg.ShowDialog(this);
                            return false;
                        }
                    }
                    return NotDisableDE;
                }
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsWindowsServer()
        {
            OperatingSystem osInfo = System.Environment.OSVersion;
            // The struct size must be set before the native call, which reads dwOSVersionInfoSize
            // to know which structure layout it was given.
            var osVersionInfo = new SecurityMonitorPro.NativeMethods.Osversioninfoex { dwOSVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SecurityMonitorPro.NativeMethods.Osversioninfoex)) };
            if (SecurityMonitorPro.NativeMethods.GetVersionEx(ref osVersionInfo))
            {
                // When the native call succeeds, the major and minor numbers come from
                // Environment.OSVersion, and only the product type comes from the native struct.
                int majorVersion = osInfo.Version.Major;
                int minorVersion = osInfo.Version.Minor;

                if (osInfo.Platform == PlatformID.Win32NT)
                {
                    byte productType = osVersionInfo.wProductType;
                    // Only 6.1 and 6.2 with product type 3 return true. Version 6.0 with type 3
                    // returns false, as does any other version, platform or product type.
                    if (majorVersion == 6)
                    {
                        switch (minorVersion)
                        {
                            case 0:

                                switch (productType)
                                {
                                    case 3:
                                        return false;
                                    default:
                                        break;
                                }
                                break;
                            case 1:
                                switch (productType)
                                {
                                    case 3:
                                        return true;
                                    default:
                                        break;
                                }
                                break;
                            case 2:
                                switch (productType)
                                {
                                    case 3:
                                        return true;
                                    default:
                                        break;
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
                return false;
            }

            // The WMI lookup runs only when GetVersionEx fails. It returns true if the product
            // name contains either of two lookup strings.
            string productName = QueryWmiFirstValue();
            if (productName.Contains(Resources2.StringLookup.GetString(56794)))
                return true;

            if (productName.Contains(Resources2.StringLookup.GetString(56836)))
                return true;

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryWmiFirstValue()
        {
            string productName = String.Empty;
            // Query text, property name and match strings all come from the string lookup table.
            using (var searcher = new System.Management.ManagementObjectSearcher(Resources2.StringLookup.GetString(56884)))
            using (var results = searcher.Get())
            {
                // Only the first result is read, and the loop breaks after it. With no results the
                // method returns String.Empty.
                foreach (var item in results)
                {
                    // Each management object is disposed as soon as its value has been copied out.
                    using (item)
                    {
                        productName = item[Resources2.StringLookup.GetString(56970)].ToString();
                    }
                    break;
                }
            }
            return productName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsWindowsFeatureInstalled(uint featureId)
        {
            try
            {
                // Lists every instance of the WMI class named by the lookup string. Returns true
                // as soon as one instance's id property, unboxed as uint, equals featureId.
                using (var searcher = new System.Management.ManagementClass(Resources2.StringLookup.GetString(56988)))
                using (var instances = searcher.GetInstances())
                {
                    return instances.Cast<System.Management.ManagementObject>().Any(im => (uint)im[Resources2.StringLookup.GetString(56989)] == featureId);
                }
            }
            catch (System.Management.ManagementException)
            {
                // A failed WMI query counts as installed, so CheckDesktopExperience lets startup
                // continue rather than prompting.
                return true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyUiLanguage()
        {
            // The current UI culture name is tested against six lookup strings in order, and the
            // first exact match picks the language. A name that matches none falls back to
            // English, the same as the last named branch.
            string cultureName = System.Globalization.CultureInfo.CurrentUICulture.Name;
            if (cultureName == Resources2.StringLookup.GetString(57030))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.French);
                currentLanguage = ApplicationSettings.ApplicationLanguage.French;
            }
            else if (cultureName == Resources2.StringLookup.GetString(57044))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.German);
                currentLanguage = ApplicationSettings.ApplicationLanguage.German;
            }
            else if (cultureName == Resources2.StringLookup.GetString(57058))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.Italiano);
                currentLanguage = ApplicationSettings.ApplicationLanguage.Italian;
            }
            else if (cultureName == Resources2.StringLookup.GetString(57072))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.Japanese);
                currentLanguage = ApplicationSettings.ApplicationLanguage.Japanese;
            }
            else if (cultureName == Resources2.StringLookup.GetString(57086))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.Spanish);
                currentLanguage = ApplicationSettings.ApplicationLanguage.Spanish;
            }
            else if (cultureName == Resources2.StringLookup.GetString(57100))
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.English);
                currentLanguage = ApplicationSettings.ApplicationLanguage.English;
            }
            else
            {
                DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(DSUtilities.Localization.SupportedLanguage.English);
                currentLanguage = ApplicationSettings.ApplicationLanguage.English;
            }
            // The chained assignment runs right to left. The language manager's culture is stored
            // in currentCulture first, then becomes the thread's formatting culture and its UI
            // culture, replacing the OS culture read above.
            System.Threading.Thread.CurrentThread.CurrentUICulture =
             System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture =
                 DSUtilities.Localization.LanguageManager.Instance.GetCurrentCultureInfo();
        }
        #endregion

        #region Theme
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyTheme(Themes.ControlsTheme theme)
        {
            // ThemeType is set before SetTheme.
            renderer.ThemeType = Themes.ThemeStyle.StyleAsDLGControl;
            renderer.SetTheme(theme);
            thumbnailStrip.SetTheme(theme);
            bottomBar.SetTheme(theme);
            splitter.SelectedTheme = theme;
            // Assigning the process-wide ToolStripManager renderer makes every tool strip that
            // uses the manager's renderer draw with this theme, not only this form's.
            System.Windows.Forms.ToolStripManager.Renderer = renderer;
            // Passing true repaints child controls too, so controls already on screen pick up the
            // new theme.
            Invalidate(true);
        }
        #endregion Theme

        #region TalneVel Method and Events Related
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartupPlaceholder()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddLaunchMenuItem()
        {
            // The item is supplied by a shared service, and only its text is replaced here.
            ToolStripMenuItem launchMenuItem = DSUtilities.ProductServices.Instance.GetLaunchMenuItem();
            launchMenuItem.Text = SecurityMonitorPro.StringResource.Strings.LaunchToolStripItemName;

            // The launch item goes at the Exit item's index, pushing Exit down one. The separator
            // then goes at Exit's new index. Example: Exit at 5 gives launch 5, separator 6, Exit
            // 7. Exit must already be in the drop-down, or IndexOf gives -1 and Insert throws.
            fileMenuItem.DropDownItems.Insert(
                    fileMenuItem.DropDownItems.IndexOf(exitMenuItem),
                    launchMenuItem);

            fileMenuItem.DropDownItems.Insert(
                   fileMenuItem.DropDownItems.IndexOf(exitMenuItem),
                   new ToolStripSeparator());

        }
        #endregion TalneVel Method and Events Related

        #region
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCameraCycleEnabled(bool enableCycle)
        {
            //If calling from outside UI thread
            if (InvokeRequired)
            {
                // Off the UI thread, the same call is marshalled over with a blocking Invoke and
                // the method returns, so every write below runs on the UI thread.
                MethodInvoker mi = () => SetCameraCycleEnabled(enableCycle);
                Invoke(mi);
                return;
            }

            // The shared settings, the static layout-panel flag and the menu check mark are all
            // updated together so they agree.
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EnableCycleCameras = enableCycle;
            PreviewLayoutManager.ControlLayoutPanel.EnableCameraCycle = enableCycle;
            cycleCamerasMenuItem.Checked = enableCycle;
            // The interval is multiplied by 1000, so 5 becomes 5000. It is only pushed to the
            // panel when cycling is switched on.
            if (enableCycle)
                layoutPanel.CycleCameraTimeSpan = ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.CycleCamerasInterval * 1000;
        }
        #endregion

        #region UI Menu item related mwthod
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateMenuItemStates()
        {
            // The log menu items are only ever enabled here, never disabled, so clearing the log
            // does not grey them out again through this method.
            if (eventLog.Entries.Any())
                exportEventLogMenuItem.Enabled = clearLogMenuItem.Enabled = true;

            // All five camera-related items follow one flag: enabled when at least one camera
            // exists, disabled when none does.
            toggleRecordingMenuItem.Enabled = toggleMonitoringMenuItem.Enabled = removeCameraMenuItem.Enabled = cycleCamerasMenuItem.Enabled = cameraPropertiesMenuItem.Enabled = Application.CameraManager.Cameras.Any();
        }
        #endregion

        #region About Button method
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DSUtilities.ProductInformation CreateProductInformation()

        {
            // CurrentVersion parses the application's product version string, so a version string
            // that Version cannot parse makes this constructor throw.
            DSUtilities.ProductInformation productInfo = new DSUtilities.ProductInformation
            {
                AboutDlgSideBarImage = SecurityMonitorPro.Properties.Resources.SideBarImage,
                Icon = SecurityMonitorPro.Properties.Resources.SecurityMonitorPro.ToBitmap(),
                ProductID = 24,
                IsRegistered = Licensing.LicenseService.Instance2().IsSerialActivated(),
                LongName = Resources2.StringLookup.GetString(52222),
                ProductShortName = Resources2.StringLookup.GetString(55918),
                Version = SecurityMonitorPro.ProductInformation.VersionForTalneVelLinks,
                SupportForumURL = Resources2.StringLookup.GetString(57114),
                ShowSystemInformationLink = true,
                ShowTechnicalSupportLink = true,
                PurchaseOptions = DSUtilities.PurchaseOptions.Cameras,
                CurrentVersion = new Version(System.Windows.Forms.Application.ProductVersion),
                IsUpgradeDiscounted = true
            };
            // License count, user name and serial keys are filled in only for a registered copy,
            // and are left at their defaults otherwise. Each value is read through a fresh call to
            // the license service.
            if (productInfo.IsRegistered)
            {
                productInfo.LicenseCount = (int)Licensing.LicenseService.Instance2().GetProductSerialNumberValidator().NumberOfActivatedCameras;
                productInfo.UserName = Licensing.LicenseService.Instance2().GetProductSerialNumberValidator().UserName;
                productInfo.SerialNumbers = Licensing.LicenseService.Instance2().GetProductSerialNumberValidator().SerialKeys.ToArray();
            }
            return productInfo;
        }
        #endregion

        #region Alarms related methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string DescribeCameraActions(Cameras.Settings.Ex.CameraAction cameraAction)
        {
            // Each set flag appends one line, built from a lookup format string with the action
            // text and a newline as its arguments. The order is always monitor, record, broadcast,
            // and a value with none of the three flags yields an empty string.
            string description = string.Empty;
            if (cameraAction.HasFlag(Cameras.Settings.Ex.CameraAction.DoMonitor))
                description += string.Format(Resources2.StringLookup.GetString(3432), SecurityMonitorPro.StringResource.Strings.FormManager_MonitoringAction, Environment.NewLine);
            if (cameraAction.HasFlag(Cameras.Settings.Ex.CameraAction.DoRecord))
                description += string.Format(Resources2.StringLookup.GetString(3432), SecurityMonitorPro.StringResource.Strings.FormManager_RecordingAction, Environment.NewLine);
            if (cameraAction.HasFlag(Cameras.Settings.Ex.CameraAction.DoBroadcast))
                description += string.Format(Resources2.StringLookup.GetString(3432), SecurityMonitorPro.StringResource.Strings.FormManager_BroadcastingAction, Environment.NewLine);
            return description;
        }
        #endregion

        #region Preview Layout From Preview Layout Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPreviewLayout(int rowOrColumnCount, PreviewLayoutManager.PreviewLayout previewLayout)
        {
            // Each supported count checks one item in the View menu and its twin in the layout
            // split button. Counts not listed here, such as 5 or 7, throw
            // ArgumentOutOfRangeException.
            int nRowOrColumn = rowOrColumnCount;
            switch (nRowOrColumn)
            {
                case 1:
                    CheckViewMenuItem(Layout1MenuItem);
                    CheckLayoutMenuItem(Layout1AltMenuItem);

                    break;
                case 2:
                    CheckViewMenuItem(Layout2MenuItem);
                    CheckLayoutMenuItem(Layout2AltMenuItem);
                    break;
                case 3:
                    CheckViewMenuItem(Layout3MenuItem);
                    CheckLayoutMenuItem(Layout3AltMenuItem);
                    break;
                case 4:
                    CheckViewMenuItem(Layout4MenuItem);
                    CheckLayoutMenuItem(Layout4AltMenuItem);
                    break;
                case 6:
                    // Count 6 has two layouts, told apart by previewLayout: SixByMonoRow selects
                    // the 62 items, and any other layout selects the 61 items.
                    if (previewLayout == PreviewLayoutManager.PreviewLayout.SixByMonoRow)
                    {
                        CheckViewMenuItem(Layout62MenuItem);
                        CheckLayoutMenuItem(Layout62AltMenuItem);
                    }
                    else
                    {
                        CheckViewMenuItem(Layout61MenuItem);
                        CheckLayoutMenuItem(Layout61AltMenuItem);
                    }
                    break;
                case 8:
                    CheckViewMenuItem(Layout84MenuItem);
                    CheckLayoutMenuItem(Layout84AltMenuItem);
                    break;
                case 9:
                    CheckViewMenuItem(Layout9MenuItem);
                    CheckLayoutMenuItem(Layout9AltMenuItem);
                    break;
                case 10:
                    CheckViewMenuItem(Layout100MenuItem);
                    CheckLayoutMenuItem(Layout100AltMenuItem);
                    break;
                case 12:
                    CheckViewMenuItem(Layout12MenuItem);
                    CheckLayoutMenuItem(Layout12AltMenuItem);
                    break;
                case 14:
                    CheckViewMenuItem(Layout140MenuItem);
                    CheckLayoutMenuItem(Layout140AltMenuItem);
                    break;
                case 16:
                    CheckViewMenuItem(Layout16MenuItem);
                    CheckLayoutMenuItem(Layout16AltMenuItem);
                    break;
                case 20:
                    CheckViewMenuItem(Layout200MenuItem);
                    CheckLayoutMenuItem(Layout200AltMenuItem);
                    break;
                case 24:
                    CheckViewMenuItem(Layout24MenuItem);
                    CheckLayoutMenuItem(Layout24AltMenuItem);
                    break;
                case 32:
                    CheckViewMenuItem(Layout32MenuItem);
                    CheckLayoutMenuItem(Layout32AltMenuItem);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(Resources2.StringLookup.GetString(57256));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckLayoutMenuItem(ToolStripMenuItem menuItem)
        {
            // Clearing every item first keeps at most one item checked, radio-button style, among
            // the top-level drop-down items.
            UncheckLayoutMenuItems(layoutSplitButton.DropDownItems);
            menuItem.Checked = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UncheckLayoutMenuItems(ToolStripItemCollection items)
        {
            // OfType skips separators and other non-menu items, and nested drop-downs are left
            // untouched.
            foreach (ToolStripMenuItem tsmDropDown in items.OfType<ToolStripMenuItem>())
            {
                tsmDropDown.Checked = false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckViewMenuItem(ToolStripMenuItem menuItem)
        {
            // The same clear-then-check rule as CheckLayoutMenuItem, applied to the View menu's
            // layout list.
            UncheckViewMenuItems(layoutMenuItem.DropDownItems);
            menuItem.Checked = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UncheckViewMenuItems(ToolStripItemCollection items)
        {
            foreach (ToolStripMenuItem tsmDropDown in items.OfType<ToolStripMenuItem>())
            {
                tsmDropDown.Checked = false;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateCameraIndex(CameraWindow.CameraWindow cameraWindow)
        {
            // A window with no camera is ignored.
            if (cameraWindow == null || cameraWindow.Camera == null)
                return;
            // The camera's settings must be a CameraSettingsDecor, or the cast throws. The stored
            // index is the window's position in cameraWindows, or -1 if the window is not in that
            // list.
            Cameras.ICamera camera = cameraWindow.Camera;
            ((Cameras.Settings.Ex.CameraSettingsDecor)camera.Settings).Index = cameraWindows.IndexOf(cameraWindow);
        }
        #endregion

        #region Private Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SubscribeCameraEvents(Cameras.ICamera camera)
        {
            // Handlers are added with +=, so subscribing the same camera twice makes each handler
            // run twice per event. The camera must be a CameraMonitorBase for the event-log hookup
            // cast below to succeed.
            camera.PhotoTaken += OnPhotoTaken;
            camera.MotionDetected += OnMotionDetected;
            camera.RecordingCompleted += OnRecordingCompleted;
            camera.RecordingStopped += OnRecordingStopped;
            camera.AudioAlarmStopped += OnAudioAlarmStopped;
            camera.AudioAlarmCompleted += OnAudioAlarmCompleted;
            camera.AudioAlarmFailed += OnAudioAlarmFailed;
            ((Monitoring2.CameraMonitorBase)camera).AddWriteEventLogHandler(OnWriteEventLog);
        }
        #endregion
    }
}
