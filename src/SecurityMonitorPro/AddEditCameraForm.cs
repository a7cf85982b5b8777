/*
 * Shows one dialog for either adding a camera or editing the camera settings it is given. The
 * private constructor builds a General tab with a name box, a property grid over the capture
 * settings and, in add mode only, a USB/IP switch. The other tabs hold grids over parts of the
 * settings, with buttons that open feature dialogs. On OK, ValidateInput checks the name, the
 * capture source and the feature settings, then writes the broadcast values and the name into the
 * settings. OnAccepted then builds the camera in add mode only.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Application;
    using Cameras;
    using Cameras.Gdip;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using CameraSettingsData;
    using CameraSettingsUi;
    using Helpers;
    using Navigation;

    /// <summary>
    /// Adds a USB or IP camera, or edits a copy of a camera's settings: its name and capture
    /// source, monitoring, recording, photos, broadcasting and preview, with buttons that open
    /// the feature dialogs of each part through <see cref="DialogHelper"/>.
    /// </summary>
    public class AddEditCameraForm : PlainDialog
    {
        /// <summary>
        /// Every grid, dialog and check reads and writes this object directly. Only SetCaptureKind
        /// replaces a part of it from inside this form.
        /// </summary>
        private readonly ICameraSettings settings;

        /// <summary>
        /// Chooses the title, whether the USB/IP switch and the Copy from button appear, and
        /// whether OnAccepted creates a camera.
        /// </summary>
        private readonly bool isNew;

        private readonly TabControl tabs;

        private readonly TabPage generalPage;

        private readonly TabPage previewPage;

        private readonly TextBox displayName = new TextBox { Dock = DockStyle.Top };

        private readonly PropertyGrid captureGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

        private readonly BroadcastSettingsPage broadcastPage;

        /// <summary>Opens the dialog to add a new camera.</summary>
        public AddEditCameraForm()
            : this(CameraSettingsFactoryEx.Instance.CreateCameraSettings(), null, true)
        {
        }

        /// <summary>Opens the dialog on a copy of a camera's settings.</summary>
        public AddEditCameraForm(ICameraSettings settingsClone, Image previewFrame)
            : this(settingsClone, previewFrame, false)
        {
        }

        /// <summary>
        /// The order of the Controls.Add calls on the General tab decides its layout.
        /// </summary>
        private AddEditCameraForm(ICameraSettings settings, Image previewFrame, bool isNew)
            : base(isNew ? "Add camera" : "Camera settings - " + settings.DisplayName, 520, 480)
        {
            this.settings = settings;
            this.isNew = isNew;
            tabs = AddBody(new TabControl());
            generalPage = new TabPage("General");
            generalPage.Controls.Add(captureGrid);
            if (previewFrame != null)
            {
                generalPage.Controls.Add(new PictureBox { Image = previewFrame, Dock = DockStyle.Bottom, Height = 120, SizeMode = PictureBoxSizeMode.Zoom });
            }

            if (isNew)
            {
                var kind = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 28 };
                // Each button starts checked or not according to the kind of the capture settings
                // passed in, so exactly one of the two is checked.
                var usb = new RadioButton { Text = "USB camera", Checked = !(settings.CaptureSettings is IIPCameraCaptureSettings), AutoSize = true };
                var ip = new RadioButton { Text = "IP camera", Checked = settings.CaptureSettings is IIPCameraCaptureSettings, AutoSize = true };
                // Only the USB button's event is handled. The pair share one panel, so picking
                // either button changes the USB button's state, and SetCaptureKind reads the IP
                // button to choose the kind.
                usb.CheckedChanged += (s, e) => SetCaptureKind(ip.Checked);
                kind.Controls.AddRange(new Control[] { usb, ip });
                generalPage.Controls.Add(kind);
            }

            // A docked control added later takes the outer edge. So the label added next sits
            // above the name box, both sit above the USB/IP switch added earlier, and the grid
            // added first with Fill takes the space that is left.
            generalPage.Controls.Add(displayName);
            generalPage.Controls.Add(new Label { Text = "Camera name", Dock = DockStyle.Top, Height = 18 });
            displayName.Text = settings.DisplayName;
            captureGrid.SelectedObject = settings.CaptureSettings;
            tabs.TabPages.Add(generalPage);
            // This is null when no listed camera has this Id or the camera is not an IGdipCamera.
            // The motion detection dialog then receives null.
            var camera = CameraManager.Cameras.FirstOrDefault(c => c.Settings.Id == settings.Id) as IGdipCamera;
            // Each part is passed as a function, not a value, so AddPage can read it again after a
            // dialog that replaced the part's object.
            AddPage("Monitoring", () => settings.MonitoringSettings,
                ("Motion detection...", () => DialogHelper.EditMonitoringSettings(this, camera, settings, settings.MonitoringSettings, settings.RotationSettings)),
                ("E-mail...", () => DialogHelper.EditEmailSettings(this, settings.EmailSettings, settings.MonitoringSettings.MonitoringType)),
                ("Audio alarm...", () => DialogHelper.EditAudioAlarmSettings(this, settings.AudioAlarmSettings)),
                ("Launch program...", () => DialogHelper.EditLaunchProgramSettings(this, settings.LaunchProgramSettings)),
                ("FTP upload...", () => DialogHelper.EditFtpUploadSettings(this, settings)));
            AddPage("Recording", () => settings.RecordingSettings,
                ("Recording...", () => DialogHelper.EditRecordingSettings(this, settings, settings.RecordingSettings.RecordingType)));
            AddPage("Photos", () => settings.PhotoSettings, ("Photos...", () => DialogHelper.EditPhotoSettings(this, settings)));
            var broadcastingPage = new TabPage("Broadcasting");
            broadcastingPage.Controls.Add(broadcastPage = new BroadcastSettingsPage(settings) { Dock = DockStyle.Fill });
            // The broadcasting page can ask for its own tab to be brought to the front.
            broadcastPage.SetPageInViewRequested += (s, e) => tabs.SelectedTab = broadcastingPage;
            tabs.TabPages.Add(broadcastingPage);
            var labels = settings.PreviewSettings.TextLabels;
            // The Preview grid shows the rotation settings. The three buttons edit the first text
            // label that is not a date label, the first date-and-time label, and the first image
            // label.
            previewPage = AddPage("Preview", () => settings.RotationSettings,
                ("Text label...", () => EditLabel(labels, l => !(l is IDateTimeLabelSettings), SettingsFactory.Instance.CreateTextLabelSettings(), l => DialogHelper.EditTextLabelSettings(this, l, settings.DisplayName))),
                ("Date and time label...", () => EditLabel(labels, l => l is IDateTimeLabelSettings, new DateTimeLabelSettings(), l => DialogHelper.EditDateTimeLabelSettings(this, (IDateTimeLabelSettings)l))),
                ("Image label...", () => EditLabel(settings.PreviewSettings.ImageLabels, l => true, new ImageLabelSettings(), l => DialogHelper.EditImageLabelSettings(this, l, true))));
            AddOkCancel();
            if (!isNew)
            {
                // DialogResult.None keeps the dialog open while the copy dialog runs.
                AddButton("Copy from...", DialogResult.None, (s, e) => CopyFromOtherCameras());
            }
        }

        /// <summary>The camera added, once the dialog has closed with OK in add mode.</summary>
        public ICamera Camera { get; private set; }

        /// <summary>The edited settings after OK; otherwise null.</summary>
        public ICameraSettings CameraSettings => Result(settings);

        /// <summary>Shows the page a link or menu asked for.</summary>
        public void SelectTab(ActivationMode tab)
        {
            // Any tab value other than GridLayout opens the General tab.
            tabs.SelectedTab = tab == ActivationMode.GridLayout ? previewPage : generalPage;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, returning its message; null lets the
        /// dialog accept. The broadcast values and the name are written only after every earlier
        /// check passes. The IP address check runs after those writes, so it sees the new name.
        /// </summary>
        protected override string ValidateInput()
        {
            var name = displayName.Text.Trim();
            if (name.Length == 0)
            {
                return "Enter the camera's name.";
            }

            // The typed name is trimmed and compared ignoring case with every camera that has a
            // different Id. For example, typing " door " clashes with an existing camera named
            // "Door".
            if (CameraManager.Cameras.Any(c => c.Settings.Id != settings.Id && string.Equals(c.Settings.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            {
                return "Another camera has this name.";
            }

            // Each check returns null when its settings pass, so the ?? chain yields the first
            // message and skips the checks after it.
            var error = CheckCapture(settings.CaptureSettings) ?? MotionDetectionForm.Check(settings.MonitoringSettings)
                ?? RecordingSettingsForm.Check(settings.RecordingSettings) ?? TriggerAndActionsForm.Check(settings.PhotoSettings);
            if (error != null)
            {
                return error;
            }

            // A page that fails validation is reported with the message about the port already
            // being in use.
            if (!broadcastPage.ValidatePage())
            {
                return SecurityMonitorPro.StringResource.Strings.PortAlreadyinUsePleaseSelectaDifferentPortNumber;
            }

            // The page's values are handed to CopyValues with the existing BroadcastingSettings
            // object as the target, so that object is kept, not replaced.
            CopyValues(((BroadcastingSettingsHolder)broadcastPage.GetPageData()).GetSettings(), settings.BroadcastingSettings);
            settings.DisplayName = name;
            return settings.CaptureSettings is IIPCameraCaptureSettings && !CameraManager.ConfirmIpCameraAdd(settings)
                ? "Another camera uses this address." : null;
        }

        /// <summary>
        /// This runs only after ValidateInput has returned null. In edit mode it does nothing and
        /// Camera stays null.
        /// </summary>
        protected override void OnAccepted()
        {
            if (isNew)
            {
                // The name passes through NormalizeCameraName before CreateCamera builds the
                // camera from these settings.
                CameraManager.NormalizeCameraName(settings);
                Camera = CameraFactory.Instance.CreateCamera(settings);
            }
        }

        /// <summary>Returns null when a camera's capture source is complete, otherwise what is missing.</summary>
        public static string CheckCapture(ICameraCaptureSettings capture)
        {
            if (capture is IIPCameraCaptureSettings ip)
            {
                if (string.IsNullOrWhiteSpace(ip.Url) && string.IsNullOrWhiteSpace(ip.IPAddress))
                {
                    return "Enter the IP camera's address or picture URL.";
                }

                if (!string.IsNullOrWhiteSpace(ip.Url) && !Uri.IsWellFormedUriString(ip.Url, UriKind.Absolute))
                {
                    return "The picture URL is not a complete address.";
                }

                return ip.HttpPort < 1 || ip.HttpPort > 65535 || ip.RtspPort < 1 || ip.RtspPort > 65535
                    ? "The camera's ports must be between 1 and 65535." : null;
            }

            return capture is IUsbCameraCaptureSettings usb && string.IsNullOrWhiteSpace(usb.VideoDeviceName)
                ? "Enter the USB camera's device name." : null;
        }

        private void SetCaptureKind(bool ip)
        {
            // The new object of the chosen kind starts empty, so switching kinds drops what was
            // entered for the old kind. The grid is then pointed at the new object.
            settings.CaptureSettings = ip ? (ICameraCaptureSettings)new IPCameraCaptureSettings() : new UsbCameraCaptureSettings();
            captureGrid.SelectedObject = settings.CaptureSettings;
        }

        /// <summary>
        /// Copies into the settings being edited the parts chosen in the copy dialog (each part the
        /// dialog replaced, with its switch on the monitoring settings).
        /// </summary>
        private void CopyFromOtherCameras()
        {
            // The parts of TargetSettings are recorded before ShowDialog. After OK, a part counts
            // as chosen only when its object reference changed, so a part changed without being
            // replaced is not copied.
            using (var form = new CameraActionDialogs.CameraActionForm(settings))
            {
                ICameraSettings copied = form.TargetSettings;
                Func<ICameraSettings, object[]> parts = c => new object[] { c.MonitoringSettings, c.AudioAlarmSettings, c.RecordingSettings, c.PreviewSettings, c.PhotoSettings, c.EmailSettings, c.LaunchProgramSettings };
                object[] before = parts(copied);
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                object[] after = parts(copied), into = parts(settings);
                // These names line up by index with the parts above, and index 0, the monitoring
                // settings, has none. For example, when part 2 (recording) was replaced,
                // EnableVideoRecording is read from the source monitoring settings and set on this
                // camera's.
                string[] switches = { null, "EnableAudioAlarm", "EnableVideoRecording", "EnableMotionAreaHighlighting", "EnableTakePhoto", "EnableEmailNotification", "EnableLaunchProgram" };
                for (var i = 0; i < after.Length; i++)
                {
                    if (!ReferenceEquals(before[i], after[i]))
                    {
                        CopyValues(after[i], into[i]);
                        var flag = switches[i] == null ? null : typeof(IMonitoringSettings).GetProperty(switches[i]);
                        flag?.SetValue(settings.MonitoringSettings, flag.GetValue(copied.MonitoringSettings));
                    }
                }

                // The grids still hold the same objects, whose values were just overwritten, so a
                // refresh is enough to show the new values.
                foreach (var grid in tabs.TabPages.Cast<TabPage>().SelectMany(page => page.Controls.OfType<PropertyGrid>()))
                {
                    grid.Refresh();
                }
            }
        }

        /// <summary>
        /// Adds a page showing a part of the settings, with buttons that open its feature dialogs;
        /// the grid shows the part again after each dialog, which may have replaced it.
        /// </summary>
        private TabPage AddPage(string title, Func<object> shown, params (string Text, Action Open)[] dialogs)
        {
            // Each button first runs its dialog, then calls shown() again. So if a dialog set
            // settings.RecordingSettings to a new object, the grid switches to that object. The
            // page is returned so the constructor can keep the Preview tab for SelectTab.
            var page = new TabPage(title);
            var grid = new PropertyGrid { SelectedObject = shown(), Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            page.Controls.Add(grid);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            foreach (var dialog in dialogs)
            {
                var button = new Button { Text = dialog.Text, AutoSize = true };
                // Since C# 5 the foreach variable is new in each pass, so each button's handler
                // opens its own dialog.
                button.Click += (s, e) =>
                {
                    dialog.Open();
                    grid.SelectedObject = shown();
                };
                buttons.Controls.Add(button);
            }

            page.Controls.Add(buttons);
            tabs.TabPages.Add(page);
            return page;
        }

        /// <summary>Edits the first label of a kind, or a new one that is added when the dialog returns it.</summary>
        private static void EditLabel<T>(Collection<T> labels, Func<T, bool> ofKind, T newLabel, Func<T, T> edit) where T : class
        {
            // The edit function gets the first label of the kind, or newLabel when there is none.
            // A null result leaves the collection unchanged. Otherwise the result is appended when
            // there was no label, or replaces the found label at its index. For example, with
            // [date, text] and the text kind, index 1 is replaced.
            T label = labels.FirstOrDefault(ofKind);
            T edited = edit(label ?? newLabel);
            if (edited != null && label == null)
            {
                labels.Add(edited);
            }
            else if (edited != null)
            {
                labels[labels.IndexOf(label)] = edited;
            }
        }
    }
}
