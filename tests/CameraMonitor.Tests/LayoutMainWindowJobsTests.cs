/*
 * Checks the main window's layout features through its private members: detaching and re-attaching
 * a camera window, selecting and swapping cameras through the thumbnail strip, the splitter
 * limits, the network-loss alarm, the audio alarm window and the Help menu pages. Like the other
 * window tests, it uses the shared fixture to run work on the UI thread and to read private
 * fields. The alarm tests run inside NetworkAlarmSetup, which makes sure a camera is capturing,
 * turns the network alarm on and copies its sound file, then undoes all of this on Dispose. Tests
 * that change layout, sizes or settings restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Detach, thumbnail strip, splitter, network alarm, help pages and trial end, through the main window.</summary>
    [Collection("MainWindowJobs")]
    public class LayoutMainWindowJobsTests
    {
        /// <summary>
        /// These flags cover public, non-public, instance and static members, so one lookup finds
        /// private instance fields as well as the static audioPlayer.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        private readonly MainWindowFixture app;

        public LayoutMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void DetachOpensTheCameraInItsOwnWindowAndAttachPutsItBackWhereItWas()
        {
            app.EnsureCameras(1);
            var window = app.Ui(() => app.Get<List<CameraWindow.CameraWindow>>("cameraWindows").First(w => w.Camera != null));
            // The thumbnail is the strip control at the same index as the camera window in
            // cameraWindows.
            var thumbnail = app.Ui(() => app.Get<ThumbnailStripControl.CameraThumbnailStrip>("thumbnailStrip").GetControl(app.Get<List<CameraWindow.CameraWindow>>("cameraWindows").IndexOf(window)));

            MenuItem(window, "Detach");
            var form = app.Ui(() => window.DetachedCameraWindow as CameraWindow.DetachCameraForm);
            Assert.NotNull(form);
            // The detached form must be visible, show the same camera and reuse the camera
            // window's context menu, which is why the Attach item below is found on the form.
            Assert.True(app.Ui(() => form.Visible && form.Camera == window.Camera && form.ContextMenuStrip == window.ContextMenuStrip));
            Assert.True(app.Ui(() => (bool)thumbnail.GetType().GetField("isDetached", Any).GetValue(thumbnail)));
            var place = new System.Drawing.Rectangle(40, 50, 300, 200);
            // The form is moved to a known rectangle so the test can check later that a new detach
            // reopens it in the same place.
            app.Ui(() => form.Bounds = place);

            // The detached window's own menu (the camera window's) attaches it again.
            app.Ui(() => form.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Attach").PerformClick());
            // Attaching disposes the form and clears DetachedCameraWindow, and the thumbnail's
            // private isDetached flag goes back to false.
            Assert.True(app.Ui(() => form.IsDisposed && window.DetachedCameraWindow == null));
            Assert.False(app.Ui(() => (bool)thumbnail.GetType().GetField("isDetached", Any).GetValue(thumbnail)));

            // Detached again, it opens where it stood when it was closed.
            MenuItem(window, "Detach");
            var again = app.Ui(() => (Form)window.DetachedCameraWindow);
            // A new detach creates a new form rather than reusing the disposed one, yet it takes
            // the bounds the old one had.
            Assert.NotSame(form, again);
            Assert.Equal(place, app.Ui(() => again.Bounds));
            // This time Attach is clicked from the camera window's own menu instead of the
            // detached form's.
            MenuItem(window, "Attach");
            Assert.True(app.Ui(() => again.IsDisposed && window.DetachedCameraWindow == null));
        }

        [Fact]
        public void ThumbnailClickSelectsItsCameraAndDroppingOneOnAnotherSwapsThem()
        {
            app.EnsureCameras(3);
            var strip = app.Get<ThumbnailStripControl.CameraThumbnailStrip>("thumbnailStrip");
            var windows = app.Get<List<CameraWindow.CameraWindow>>("cameraWindows");
            var panel = app.Get<PreviewLayoutManager.ControlLayoutPanel>("layoutPanel");
            var layout = app.Ui(() => panel.PreviewLayout);
            // Layout1 shows one camera per page. The previous layout is put back in the finally
            // block by setting it on the panel and applying it.
            app.Ui(() => app.Get<ToolStripMenuItem>("Layout1MenuItem").PerformClick());
            try
            {
                // One camera per page shows the strip, and its splitter keeps the grid to its floor.
                double scale = ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY;
                var stripSplitter = app.Get<Splitter>("previewSplitter");
                // Both limits scale with ScaleFactorY. At a factor of 1.5 the strip's minimum size
                // must be exactly 105 and the room left for the grid at least 300.
                Assert.True(app.Ui(() => strip.Visible && stripSplitter.Visible && stripSplitter.MinSize == (int)(70 * scale) && stripSplitter.MinExtra >= (int)(200 * scale)));

                // Clicking the second thumbnail selects its camera and shows its page.
                app.Ui(() => Raise(strip.GetControl(1), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                Assert.True(app.Ui(() => windows[1].IsSelected && windows[1].Visible && !windows[0].Visible));

                var first = app.Ui(() => windows[0]);
                var second = app.Ui(() => windows[1]);
                var firstThumb = strip.GetControl(0);
                // Dropping the first thumbnail on the second swaps the two cameras in
                // cameraWindows and in the panel's control list. The dropped thumbnail moves to
                // index 1, and the moved camera's stored Index becomes 1.
                app.Ui(() => Drop(firstThumb, strip.GetControl(1)));
                Assert.Same(second, app.Ui(() => windows[0]));
                Assert.Same(first, app.Ui(() => windows[1]));
                Assert.Same(firstThumb, app.Ui(() => strip.GetControl(1)));
                Assert.Equal(new[] { second, first }, app.Ui(() => panel.ControlList.Take(2).ToArray()));
                Assert.Equal(1, app.Ui(() => ((Cameras.Settings.Ex.CameraSettingsDecor)first.Camera.Settings).Index));
                // Reads each thumbnail's IsSelected property through reflection, so the check does
                // not depend on whether it is public.
                Func<int, bool> highlighted = i => (bool)strip.GetControl(i).GetType().GetProperty("IsSelected", Any).GetValue(strip.GetControl(i));
                Assert.True(app.Ui(() => highlighted(0) && second.IsSelected && second.Visible && !first.Visible), "the highlighted thumbnail's camera is shown");

                // Dropping the thumbnail now at index 0 onto the moved one swaps the cameras back
                // into their first order.
                app.Ui(() => Drop(strip.GetControl(0), firstThumb));
                Assert.Same(first, app.Ui(() => windows[0]));
            }
            finally
            {
                app.Ui(() => panel.PreviewLayout = layout);
                app.Call("ApplyPreviewLayout", layout);
            }
        }

        [Fact]
        public void ResizingKeepsTheEventLogBarWithinItsShareAndTheGridItsFloor()
        {
            var bar = app.Get<Control>("bottomBar");
            var splitter = app.Get<Splitter>("splitter");
            int height = app.Ui(() => bar.Height);
            try
            {
                // The bar dragged up to four fifths of the grid and bar together.
                app.Ui(() => bar.Height = (app.Get<Control>("layoutPanel").Height + bar.Height) * 4 / 5);
                app.Call("MainForm_SizeChanged", app.Form, EventArgs.Empty);
                int total = (int)MainWindowFixture.MainType.Assembly.GetType("Helpers.DialogHelper").GetMethod("GetMainAreaHeight", Any).Invoke(null, null);
                Assert.True(app.Ui(() => bar.Height) <= total * 0.45F, app.Ui(() => bar.Height) + " of " + total);
                int floor = (int)(200 * ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY);
                // The grid's floor is 200 pixels times ScaleFactorY, and it holds both for the
                // splitter's MinExtra and for the panel's actual height.
                Assert.True(app.Ui(() => splitter.MinExtra) >= floor && app.Get<Control>("layoutPanel").Height >= floor);
            }
            finally
            {
                app.Ui(() => bar.Height = height);
            }
        }

        [Fact]
        public void NetworkLossSoundsTheAlarmAndItsReturnStopsIt()
        {
            using (new NetworkAlarmSetup(app))
            {
                NetworkChanged(false);
                // The loss counts as handled if either the shared audio player is playing or an
                // AlarmDialog has opened.
                Assert.True(MainWindowFixture.Wait(() => PlayerState() == "Playing" || app.Dialogs().Any(d => d.StartsWith("AlarmDialog"))), PlayerState());
                NetworkChanged(true);
                // The network's return must stop the player and clear the window's alarmForm
                // field.
                Assert.True(MainWindowFixture.Wait(() => PlayerState() != "Playing" && app.Get<Form>("alarmForm") == null), PlayerState());
            }
        }

        [Fact]
        public void ClosingTheAlarmWindowTurnsTheAlarmOff()
        {
            using (new NetworkAlarmSetup(app))
            {
                // With another window open, the alarm comes as the alarm window rather than the modal box.
                var other = app.Ui(() => new Form { ShowInTaskbar = false, Location = new System.Drawing.Point(-2000, -2000) });
                // The helper form is shown far off-screen and kept out of the taskbar. It is
                // closed in the finally block after the network is reported back.
                app.Ui(() => other.Show());
                try
                {
                    NetworkChanged(false);
                    Assert.True(MainWindowFixture.Wait(() => app.Get<Form>("alarmForm")?.Visible == true), PlayerState());
                    Assert.Equal("Playing", PlayerState());
                    app.Ui(() => app.Get<Form>("alarmForm").Close());
                    Assert.True(MainWindowFixture.Wait(() => PlayerState() != "Playing"));
                    Assert.Null(app.Get<Form>("alarmForm"));
                }
                finally
                {
                    NetworkChanged(true);
                    app.Ui(() => other.Close());
                }
            }
        }

        [Fact]
        public void ClosingTheAudioAlarmWindowStopsTheCamerasAlarm()
        {
            app.EnsureCameras(1);
            var camera = (Monitoring2.CameraMonitorBase)app.AllCameras().First();
            string sound = camera.Settings.AudioAlarmSettings.AudioFilePath;
            // The camera's alarm sound is swapped for a temp file holding a minute of sound, so
            // the alarm is still running when the window is closed. The finally block stops the
            // alarm, deletes the file and restores the old path.
            camera.Settings.AudioAlarmSettings.AudioFilePath = Path.GetTempFileName();
            LocalServers.WriteMinuteOfSound(camera.Settings.AudioAlarmSettings.AudioFilePath);

            AppNotificationManager.NotificationManager.OnNotificationClosed(); // one left shown by other tests
            try
            {
                // StartAudioAlarm is non-public, so it is called through reflection on the UI
                // thread.
                app.Ui(() => typeof(Monitoring2.CameraMonitorBase).GetMethod("StartAudioAlarm", Any).Invoke(camera, null));
                Assert.True(MainWindowFixture.Wait(() => app.Get<Form>("alarmForm")?.Visible == true), "no alarm window");
                app.Ui(() => app.Get<Form>("alarmForm").Close());
                Assert.True(MainWindowFixture.Wait(() => !camera.IsAudioAlarmRunning), "the alarm still sounds");
            }
            finally
            {
                app.Ui(camera.StopAudioAlarmAction);
                File.Delete(camera.Settings.AudioAlarmSettings.AudioFilePath);
                camera.Settings.AudioAlarmSettings.AudioFilePath = sound;
            }
        }

        [Fact]
        public void HelpMenuPagesGoToTheBrowserOrAreShownToOpenByHand()
        {
            var opened = new List<string>();
            // The handler collects, from every string field of each opened form, the values that
            // contain "Please open". It returns false so the forms are not treated as answered.
            app.Answer = f =>
            {
                lock (opened)
                {
                    opened.AddRange(f.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)).Where(s => s != null && s.Contains("Please open")));
                }

                return false;
            };
            try
            {
                // The trial's Help menu: purchase, support forum (its address is a hidden string), support, newsletter, help.
                var pages = new Dictionary<string, string>
                {
                    { "contextDetachItem", "/purchase?" }, { "supportForumMenuItem", " 57114 " }, { "contactSupportMenuItem", "/support?" },
                    { "newsletterMenuItem", "/newsletter?" }, { "helpContentsMenuItem", "/help?" }
                };
                foreach (var page in pages)
                {
                    // Each page's item must sit in settingsMenuItem's drop-down. Item names are
                    // used as they stand, and each value is a fragment expected in the newest
                    // collected text after the click.
                    Assert.True(app.Ui(() => app.Get<ToolStripMenuItem>("settingsMenuItem").DropDownItems.Contains(app.Get<ToolStripMenuItem>(page.Key))), page.Key);
                    int before = Count(opened);
                    app.Dialog(() => app.Get<ToolStripMenuItem>(page.Key).PerformClick());
                    // The count taken before the click makes sure it is this click's text, not an
                    // earlier one, that gets checked.
                    Assert.True(MainWindowFixture.Wait(() => Count(opened) > before), page.Key);
                    lock (opened)
                    {
                        Assert.Contains(page.Value, opened.Last());
                    }
                }
            }
            finally
            {
                app.Answer = null;
            }
        }

        private static int Count(List<string> list)
        {
            // Takes the same lock the Answer handler takes while adding to the list.
            lock (list) return list.Count;
        }

        /// <summary>
        /// Reads the window's static audioPlayer field and gives its state as text, or "none" when
        /// the field holds no IAsyncWrapper.
        /// </summary>
        private string PlayerState() => MainWindowFixture.MainType.GetField("audioPlayer", Any).GetValue(null) is AsyncAudioPlayerContract.IAsyncWrapper player ? player.State.ToString() : "none";

        /// <summary>Calls the window's network handler off the UI thread, as the system's event does.</summary>
        private void NetworkChanged(bool available)
        {
            // The event-args type is built through reflection with the binding flags, and the
            // handler is chosen by name and two parameters. It is called with a null sender.
            var args = (NetworkAvailabilityEventArgs)Activator.CreateInstance(typeof(NetworkAvailabilityEventArgs), Any, null, new object[] { available }, null);
            MainWindowFixture.MainType.GetMethods(Any).Single(m => m.Name == "OnNetworkAvailabilityChanged" && m.GetParameters().Length == 2).Invoke(app.Form, new object[] { null, args });
        }

        private void MenuItem(CameraWindow.CameraWindow window, string text) =>
            app.Ui(() => window.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick());

        private static void Raise(Control control, string method, EventArgs e) =>
            typeof(Control).GetMethods(Any).Concat(control.GetType().GetMethods(Any)).First(m => m.Name == method && m.GetParameters().Length == 1).Invoke(control, new object[] { e });

        private static void Drop(Control source, Control target) =>
            Raise(target, "OnDragDrop", new DragEventArgs(new DataObject(source), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));

        /// <summary>Turns the network alarm on, gives the test host the sound file shipped beside the program, and a capturing camera; undoes all three.</summary>
        private sealed class NetworkAlarmSetup : IDisposable
        {
            /// <summary>
            /// Set only when no camera was already capturing, so Dispose stops only the camera this
            /// setup started.
            /// </summary>
            private readonly Cameras.ICamera started;
            private readonly bool enabled;
            /// <summary>
            /// The copy goes beside the test host's startup path under the same file name as the
            /// original.
            /// </summary>
            private readonly string sound = Path.Combine(System.Windows.Forms.Application.StartupPath, "43394");

            public NetworkAlarmSetup(MainWindowFixture app)
            {
                app.EnsureCameras(1);
                var cameras = app.AllCameras().Cast<Cameras.ICamera>().ToList();
                if (!cameras.Any(c => c.CaptureStatus == Cameras.CaptureState.Capturing))
                {
                    started = cameras.First();
                    app.Ui(() => started.StartCapture());
                    Assert.True(MainWindowFixture.Wait(() => started.CaptureStatus == Cameras.CaptureState.Capturing));
                }

                var general = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings;
                enabled = general.EnableRaisingAudioAlarmOnNetworkFailure;
                general.EnableRaisingAudioAlarmOnNetworkFailure = true;
                // The copy overwrites any file left behind earlier. Its source is the file beside
                // the program's own assembly.
                File.Copy(Path.Combine(Path.GetDirectoryName(MainWindowFixture.MainType.Assembly.Location), "43394"), sound, true); // the test host runs from elsewhere

                AppNotificationManager.NotificationManager.OnNotificationClosed(); // one left shown by other tests
            }

            public void Dispose()
            {
                // Restores the alarm flag, removes the copied sound file and stops the camera only
                // if this setup started it.
                ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EnableRaisingAudioAlarmOnNetworkFailure = enabled;
                File.Delete(sound);
                started?.StopCapture();
            }
        }
    }
}
