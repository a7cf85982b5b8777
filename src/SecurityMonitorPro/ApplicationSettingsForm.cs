/*
 * Edits one settings object: a clone of the provider's current settings when opened through the
 * public constructor, or the object given to the internal one. Each tab holds property grids over
 * the settings or over a PropertySubset of them. The pages map lets the constructor open the
 * requested tab and lets validation bring forward the tab with the failing value. The password
 * boxes stay apart from the settings until OnAccepted writes the password and saves the whole
 * object through SettingsProvider.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using ApplicationHost;
    using ApplicationSettings;
    using Tab = SecurityMonitorPro.SettingsForm.ApplicationSettingsTab;

    /// <summary>
    /// Edits a copy of the program's settings on one tab per area and saves it on OK, once every
    /// folder is usable and the lock password is confirmed.
    /// </summary>
    public class ApplicationSettingsForm : PlainDialog
    {
        private readonly IApplicationSettings settings;

        private readonly TextBox password = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };

        private readonly TextBox confirmPassword = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };

        /// <summary>
        /// One page per tab value. A tab value that was never added is simply absent from the map.
        /// </summary>
        private readonly Dictionary<Tab, TabPage> pages = new Dictionary<Tab, TabPage>();

        private readonly TabControl tabs;

        public ApplicationSettingsForm(Tab tab, string folderPathToValidate, bool isToValidatePage)
            : this(tab, folderPathToValidate, isToValidatePage, (IApplicationSettings)SettingsProvider.GetInstance().GetSettings().Clone())
        {
        }

        internal ApplicationSettingsForm(Tab tab, string folderPathToValidate, bool isToValidatePage, IApplicationSettings settingsCopy)
            : base("Settings", 520, 460)
        {
            settings = settingsCopy;
            var general = settings.GeneralSettings;
            tabs = AddBody(new TabControl());
            // Only the listed properties of the general settings appear on this tab.
            AddPage(Tab.General, "General", new PropertySubset(general, "Language", "Theme", "LaunchOnWindowsStart", "LaunchMode",
                "DisableLowPowerSchemes", "DisableScreensaver", "EnableCycleCameras", "CycleCamerasInterval", "AudioAlarmDuration",
                "MaximizeApplicationWhenMotionDetected", "EnableRaisingAudioAlarmOnNetworkFailure", "RestartPreviouslyRunningActions",
                "DisabledConfirmationDialogs"));
            AddPage(Tab.VideoAndPhoto, "Recordings and photos", general.MediaFileSettings);
            AddPage(Tab.EventLogging, "Event log", new PropertySubset(general, "EventLogLocationFolder"), general.EventLogSettings);
            var security = AddPage(Tab.Security, "Security", new PropertySubset(general, "IsAppLockEnabled", "HiddenModeHotkey"));
            // The password panel is docked at the bottom after the grid, so it keeps 100 pixels
            // there and the grid fills the rest.
            var passwordPanel = new Panel { Dock = DockStyle.Bottom, Height = 100, Padding = new Padding(6) };
            passwordPanel.Controls.AddRange(new Control[] { confirmPassword, new Label { Text = "Confirm password", Dock = DockStyle.Top },
                password, new Label { Text = "Lock password", Dock = DockStyle.Top } });
            security.Controls.Add(passwordPanel);
            // Both boxes start with the stored password, so leaving them untouched passes the
            // match check.
            password.Text = confirmPassword.Text = general.AppLockPassword;
            AddPage(Tab.Advanced, "Advanced", new PropertySubset(general, "TemporaryWorkingFolder"));
            AddOkCancel();

            // A tab with no page leaves the first tab selected.
            if (pages.TryGetValue(tab, out var page))
            {
                tabs.SelectedTab = page;
            }

            // The folder is checked only when the caller asks for it and gives a non-empty path.
            // The error is raised from Shown, so it appears once the dialog is on screen.
            if (isToValidatePage && !string.IsNullOrEmpty(folderPathToValidate) && !IsFolderUsable(folderPathToValidate))
            {
                Shown += (s, e) => ShowError("The folder \"" + folderPathToValidate + "\" cannot be used: choose another one.");
            }
        }

        /// <summary>Whether a folder path is complete and the folder exists or can be created.</summary>
        public static bool IsFolderUsable(string path)
        {
            // A blank or relative path such as "Videos" is rejected. A rooted path is created when
            // it is missing, so this check changes the disk. The four listed exception types give
            // false, and any other exception propagates.
            try
            {
                if (string.IsNullOrWhiteSpace(path) || !Path.IsPathRooted(path))
                {
                    return false;
                }

                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// The folders are checked before the other rules, and each failure first brings its tab to
        /// the front. Each usable folder is created as it is checked, so a later failure can still
        /// leave earlier folders created.
        /// </summary>
        protected override string ValidateInput()
        {
            var general = settings.GeneralSettings;
            var folders = new[]
            {
                Tuple.Create(Tab.VideoAndPhoto, general.MediaFileSettings.RecordingFolderPath),
                Tuple.Create(Tab.EventLogging, general.EventLogLocationFolder),
                Tuple.Create(Tab.Advanced, general.TemporaryWorkingFolder),
            };
            foreach (var folder in folders)
            {
                if (!IsFolderUsable(folder.Item2))
                {
                    tabs.SelectedTab = pages[folder.Item1];
                    return "The folder \"" + folder.Item2 + "\" cannot be used: choose another one.";
                }
            }

            // An interval of 0 or less is rejected only while cycling is on.
            if (general.EnableCycleCameras && general.CycleCamerasInterval <= 0)
            {
                tabs.SelectedTab = pages[Tab.General];
                return "The camera cycling interval must be at least one second.";
            }

            // An empty password is refused only when the lock is on, but the match check below
            // always runs, so different boxes fail even with the lock off.
            if (general.IsAppLockEnabled && string.IsNullOrEmpty(password.Text))
            {
                tabs.SelectedTab = pages[Tab.Security];
                return "Enter the password that locks the program.";
            }

            if (password.Text != confirmPassword.Text)
            {
                tabs.SelectedTab = pages[Tab.Security];
                return "The password and its confirmation differ.";
            }

            return null;
        }

        protected override void OnAccepted()
        {
            // The password reaches the settings only here, after validation, and the whole object
            // is then saved.
            settings.GeneralSettings.AppLockPassword = password.Text;
            SettingsProvider.GetInstance().Save(settings);
        }

        /// <summary>
        /// The first grid fills the page and any later grid docks at the bottom, 180 pixels high,
        /// as on the event log tab. Giving a tab a second page replaces its entry in the map.
        /// </summary>
        private TabPage AddPage(Tab tab, string title, params object[] grids)
        {
            var page = new TabPage(title);
            for (var i = 0; i < grids.Length; i++)
            {
                page.Controls.Add(new PropertyGrid { SelectedObject = grids[i], ToolbarVisible = false, HelpVisible = false, Dock = i == 0 ? DockStyle.Fill : DockStyle.Bottom, Height = 180 });
            }

            tabs.TabPages.Add(page);
            pages[tab] = page;
            return page;
        }
    }
}
