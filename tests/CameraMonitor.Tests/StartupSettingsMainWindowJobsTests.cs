/*
 * Tests that a change to the launch-at-start-up setting, accepted in the settings dialog, is saved
 * and written to or removed from the current user's Windows `Run` registry key. The test calls the
 * main window's private settings handler by reflection. It answers the dialog that opens by
 * editing the form's private copy of the settings and calling `Accept` on the form's thread. It
 * then waits until both the settings provider and the registry show the new value. Membership in
 * the `MainWindowJobs` collection lets these tests share `MainWindowFixture` with the other tests
 * in that collection. The value found at the start is restored at the end.
 */
using System;
using System.Reflection;
using ApplicationSettings;
using Microsoft.Win32;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Settings the settings dialog saves and the main window applies at once.</summary>
    [Collection("MainWindowJobs")]
    public class StartupSettingsMainWindowJobsTests
    {
        private readonly MainWindowFixture app;

        public StartupSettingsMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        private object RunKeyValue()
        {
            // `OpenSubKey` returns null when the key is missing, and the null-conditional operator
            // then gives null, which means the same as no entry.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                return key?.GetValue(Strings.ApplicationName);
        }

        /// <summary>Opens Tools › Settings, sets launch at start-up on the dialog's copy and presses OK.</summary>
        private void SetLaunchOnStart(bool on)
        {
            // `Answer` is called for the forms the fixture sees, and it handles only the settings
            // form, returning false for any other form.
            app.Answer = f =>
            {
                if (!(f is ApplicationSettingsForm form))
                    return false;
                // The dialog edits a private field called `settings`, which is read by reflection
                // so the value can be set without using the dialog's controls.
                var copy = (IApplicationSettings)typeof(ApplicationSettingsForm).GetField("settings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                copy.GeneralSettings.LaunchOnWindowsStart = on;
                // `BeginInvoke` puts `Accept` on the form's message queue, so it runs after this
                // callback has returned. `ErrorText` is used as the failure message if `Accept`
                // returns false.
                form.BeginInvoke(new Action(() => Assert.True(form.Accept(), form.ErrorText)));
                return true;
            };
            try
            {
                Assert.NotNull(app.Dialog(() => MainWindowFixture.MainType.GetMethod("OnSettingsClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Form, new object[] { null, EventArgs.Empty })));
                // The wait succeeds only after the accepted value has reached the settings held by
                // the provider.
                Assert.True(MainWindowFixture.Wait(() => ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.LaunchOnWindowsStart == on));
                app.Ui(() => { });
            }
            finally
            {
                // Clearing `Answer` in `finally` means later dialogs, including those from a
                // failed run, are not answered by this handler.
                app.Answer = null;
            }
        }

        [Fact]
        public void LaunchAtStartupIsRegisteredAndRemovedOnOk()
        {
            // The value found at the start is restored in `finally`, which puts both the setting
            // and the registry entry back.
            bool found = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.LaunchOnWindowsStart;
            try
            {
                SetLaunchOnStart(true);
                Assert.True(MainWindowFixture.Wait(() => RunKeyValue() != null), "the start-up entry is not written");
                SetLaunchOnStart(false);
                Assert.True(MainWindowFixture.Wait(() => RunKeyValue() == null), "the start-up entry is not removed");
            }
            finally
            {
                SetLaunchOnStart(found);
            }
        }
    }
}
