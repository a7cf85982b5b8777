/*
 * A preview-grid slot control that shows its camera's latest frame under a caption of the camera's
 * name and job states, or an add-camera or buy-licence link when the slot is empty. A 200 ms timer
 * drives the repaints. The static SelectedCameraWindow, kept by the IsSelected setter, points at
 * the one selected window. Setting Camera, detaching, attaching and a language change each rebuild
 * the context menu, whose items only raise this window's events. Detaching takes a request event
 * followed by a call to OnDetached, which switches the window to a note and an Attach item;
 * AttachCamera reverses it.
 */
namespace CameraWindow
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using Cameras;
    using DSUtilities.Localization;
    using Helpers;
    using Licensing;

    /// <summary>
    /// One slot of the preview grid: shows its camera's latest frame with the camera's name and
    /// states, or an empty slot, and raises the requests made on it (edit, remove, detach, ...).
    /// Exactly one window is selected at a time.
    /// </summary>
    public class CameraWindow : CameraWindowBase
    {
        /// <summary>
        /// Ticks about five times a second and runs only while a camera is set (see Camera); each
        /// tick only invalidates, so OnPaint reads the camera's current PreviewFrame.
        /// </summary>
        private readonly Timer refreshTimer = new Timer { Interval = 200 };

        private readonly LinkLabel addCameraLink;

        private ICamera camera;

        private bool isSelected;

        private bool isDetached;

        private ILanguageManager languageManager;

        public CameraWindow()
        {
            DoubleBuffered = true;
            // A new identity per instance, independent of the slot text and of the camera shown.
            Guid = Guid.NewGuid();
            addCameraLink = new LinkLabel { AutoSize = true, Visible = false, BackColor = Color.Transparent };
            // The licence check runs at click time, so a slot that became licensed after the link
            // text was set raises AddCameraClicked rather than PurchaseLicenseClicked.
            addCameraLink.LinkClicked += (s, e) => (IsSlotLicensed ? AddCameraClicked : PurchaseLicenseClicked)?.Invoke(this, EventArgs.Empty);
            Controls.Add(addCameraLink);
            // While SkipPainting is set or the window is hidden, a tick requests no repaint, so
            // the last picture stays on screen.
            refreshTimer.Tick += (s, e) =>
            {
                if (!SkipPainting && Visible)
                {
                    Invalidate();
                }
            };
        }

        /// <summary>
        /// Shared by all windows; raised only when a window becomes selected, not when a selection
        /// is merely cleared.
        /// </summary>
        public static event EventHandler<EventArgs> SelectedCameraWindowChanged;

        public event EventHandler ContextMenuReInitialized;

        public event EventHandler AddCameraClicked;

        public event EventHandler PurchaseLicenseClicked;

        public event EventHandler RemoveCameraClicked;

        public event EventHandler EditCameraRequested;

        public event EventHandler CameraPropertiesClicked;

        public event EventHandler VideoPropertiesClicked;

        public event EventHandler AudioPropertiesClicked;

        public event KeyEventHandler CameraWindowKeyDown;

        public event EventHandler CameraActionInProgress;

        public event EventHandler PtzControlMouseEnter;

        public event EventHandler CameraStatusButtonMouseEnter;

        public event EventHandler PtzControlMouseLeave;

        public event EventHandler CameraStatusButtonMouseLeave;

        public event EventHandler<DetachedCameraEventArgs> DetachCameraRequested;

        public event EventHandler AttachCameraRequested;

        /// <summary>The selected window, or null when none is.</summary>
        public static CameraWindow SelectedCameraWindow { get; private set; }

        public Guid Guid { get; }

        /// <summary>The camera shown; null makes the window an empty slot.</summary>
        public ICamera Camera
        {
            get
            {
                return camera;
            }

            set
            {
                // Null stops the timer and removes the context menu, so an empty slot costs no
                // refreshes; a new camera restarts both.
                camera = value;
                refreshTimer.Enabled = value != null;
                BuildContextMenu();
                Invalidate();
            }
        }

        /// <summary>Selecting a window deselects the one selected before.</summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Setting the same value again does nothing, so clicking an already selected
                // window raises no second SelectedCameraWindowChanged.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                Invalidate();
                if (!value)
                {
                    // Clear the static only if it still points here; if another window has taken
                    // over, it already points there.
                    if (SelectedCameraWindow == this)
                    {
                        SelectedCameraWindow = null;
                    }

                    return;
                }

                var previous = SelectedCameraWindow;
                // The previous window's setter then finds SelectedCameraWindow is no longer
                // itself, leaves it as is, and raises no event of its own.
                SelectedCameraWindow = this;
                if (previous != null)
                {
                    previous.IsSelected = false;
                }

                SelectedCameraWindowChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The form the camera is shown in while detached, otherwise null.</summary>
        public DetachedCameraWindow DetachedCameraWindow { get; internal set; }

        /// <summary>
        /// Read by OnPaint and by a detached form; Default keeps proportions, and both stretch
        /// modes are drawn the same way by DrawFrame.
        /// </summary>
        public PreviewMode PreviewMode { get; set; }

        /// <summary>A disabled camera shows no frames.</summary>
        public bool IsPreviewDisabled { get; set; }

        /// <summary>While set, the window keeps its last picture instead of drawing new frames.</summary>
        public bool SkipPainting { get; set; }

        public ILanguageManager LanguageManager
        {
            set
            {
                // Unhook the old manager first, so that replacing it, or setting null from
                // Dispose, leaves no handler that would rebuild this window's menu on a later
                // language change.
                if (languageManager != null)
                {
                    languageManager.LanguageChanged -= OnLanguageChanged;
                }

                languageManager = value;
                if (value != null)
                {
                    value.LanguageChanged += OnLanguageChanged;
                }
            }
        }

        /// <summary>Whether this slot (its index is the window's Text) can take a camera: within the licensed camera count, or the trial's maximum while unregistered.</summary>
        private bool IsSlotLicensed => !int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int slot) || slot < (LicenseService.Instance2().IsRegistered() ? LicensedCameraCount : DialogHelper.MaximumNumberOfTrialCameras);

        /// <summary>Draws a frame whole and in proportion (Default) or stretched over the area.</summary>
        internal static void DrawFrame(Graphics graphics, Image frame, Rectangle area, PreviewMode mode)
        {
            // Nothing is drawn for a missing frame or for an area of zero or negative size.
            if (frame == null || area.Width <= 0 || area.Height <= 0)
            {
                return;
            }

            if (mode == PreviewMode.Default)
            {
                // Default scales by the tighter ratio and centres the result: a 640x480 frame in a
                // 320x320 area gets scale min(0.5, 0.667) = 0.5 and size 320x240, and is placed 40
                // pixels down, leaving bars above and below.
                float scale = Math.Min((float)area.Width / frame.Width, (float)area.Height / frame.Height);
                var size = new Size((int)(frame.Width * scale), (int)(frame.Height * scale));
                area = new Rectangle(area.X + ((area.Width - size.Width) / 2), area.Y + ((area.Height - size.Height) / 2), size.Width, size.Height);
            }

            // StretchToFit and ResizableStretchToFit skip the scaling and fill the whole area, so
            // the frame's proportions can change.
            graphics.DrawImage(frame, area);
        }

        /// <summary>The camera's name and the state of each of its jobs.</summary>
        internal static string DescribeState(ICamera camera)
        {
            // Each status is written in its own string form and the parts are separated by "  |
            // "; the caption cuts the text with an ellipsis when it is too wide.
            return string.Format(CultureInfo.CurrentCulture, "{0}  |  {1}  |  {2}  |  {3}  |  {4}", camera.Settings.DisplayName, camera.CaptureStatus, camera.MonitoringStatus, camera.RecordingStatus, camera.BroadcastingStatus);
        }

        /// <summary>Shows or hides the link that adds a camera (or buys a licence for this slot).</summary>
        public void SetAddCameraLnkVisibility(bool visible)
        {
            // IsSlotLicensed picks the text. Registered with LicensedCameraCount 1, slot text "0"
            // gets the add link and "1" the purchase link. Unregistered, the trial maximum
            // replaces the count. A Text that isn't an integer counts as licensed.
            addCameraLink.Text = IsSlotLicensed ? "Add a camera" : "Purchase a licence to add more cameras";
            // A slot with a camera never shows the link, whatever the caller asks.
            addCameraLink.Visible = visible && camera == null;
            // Centred only after the text is set, because AutoSize makes the link's size follow
            // its text.
            addCameraLink.Location = new Point((Width - addCameraLink.Width) / 2, (Height - addCameraLink.Height) / 2);
        }

        public void OnCameraSettingsUpdated()
        {
            Invalidate();
        }

        /// <summary>Empties the slot.</summary>
        public void RemoveCamera()
        {
            // Deselect first, so the static selection no longer points at a slot that is being
            // emptied.
            IsSelected = false;
            Camera = null;
        }

        /// <summary>The camera is now shown in its own form.</summary>
        public void OnDetached()
        {
            // Only sets the flag here; DetachedCameraWindow is assigned by the DetachCameraForm
            // constructor. After this, the menu offers Attach instead of Detach and OnPaint shows
            // a note instead of frames.
            isDetached = true;
            BuildContextMenu();
            Invalidate();
        }

        /// <summary>The camera is shown here again.</summary>
        public void AttachCamera()
        {
            isDetached = false;
            // Cleared here, unlike in OnDetached, so the window no longer refers to the form.
            DetachedCameraWindow = null;
            BuildContextMenu();
            Invalidate();
        }

        /// <summary>Asks for the camera to be detached into a form under the mouse pointer.</summary>
        public void RequestDetachCameraWindowAtMouseLocation()
        {
            // An empty or already detached window ignores the request; true asks for the new form
            // to open under the pointer, unlike the menu's Detach item.
            if (camera != null && !isDetached)
            {
                DetachCameraRequested?.Invoke(this, new DetachedCameraEventArgs(this, true));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The high-contrast fill follows the system setting on each paint.
            e.Graphics.Clear(SystemInformation.HighContrast ? CameraWindowColors.FillColorInHcPreviewState : CameraWindowColors.FillColorInPreviewState);
            if (camera != null)
            {
                // The disabled note takes precedence over the detached one. Either note replaces
                // the frame, but the caption and the selection border are still drawn.
                string note = IsPreviewDisabled ? "Camera disabled" : isDetached ? "Shown in its own window" : null;
                if (note == null)
                {
                    DrawFrame(e.Graphics, camera.PreviewFrame, ClientRectangle, PreviewMode);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, note, Font, ClientRectangle, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }

                var caption = new Rectangle(0, 0, Width, Font.Height + 4);
                // An alpha of 160 out of 255 darkens the frame under the caption so the white text
                // stays readable.
                using (var brush = new SolidBrush(Color.FromArgb(160, Color.Black)))
                {
                    e.Graphics.FillRectangle(brush, caption);
                }

                TextRenderer.DrawText(e.Graphics, DescribeState(camera), Font, caption, Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }

            if (isSelected)
            {
                // Drawn after everything else, so the frame and caption never cover the border.
                using (var pen = new Pen(SystemColors.Highlight, 3))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
                }
            }

            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus moves here, so arrow and other keys reach OnKeyDown and CameraWindowKeyDown.
            IsSelected = true;
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // An empty slot ignores double-clicks; a detached window asks to be attached instead
            // of edited.
            if (camera != null)
            {
                (isDetached ? AttachCameraRequested : EditCameraRequested)?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Masking with KeyCode drops the modifiers, so arrows pressed with Shift or Ctrl also
            // count; Left, Up, Right and Down are consecutive codes. Marking them as input keys
            // stops them from moving focus to another control.
            return (keyData & Keys.KeyCode) >= Keys.Left && (keyData & Keys.KeyCode) <= Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            CameraWindowKeyDown?.Invoke(this, e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Passing the current visibility only re-centres the link for the new size.
            SetAddCameraLnkVisibility(addCameraLink.Visible);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
                // Goes through the setter, which unhooks from the manager so the manager keeps no
                // handler on the disposed window.
                LanguageManager = null;
            }

            base.Dispose(disposing);
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            BuildContextMenu();
            Invalidate();
        }

        /// <summary>Builds the menu for the camera shown, or none for an empty slot.</summary>
        private void BuildContextMenu()
        {
            // An empty slot gets no menu at all.
            if (camera == null)
            {
                ContextMenuStrip = null;
                return;
            }

            // A new menu is built on each call, so the Detach or Attach item always matches the
            // current state.
            var menu = new ContextMenuStrip();
            menu.Items.Add("Camera settings...", null, (s, e) => EditCameraRequested?.Invoke(this, e));
            menu.Items.Add("Camera properties...", null, (s, e) => CameraPropertiesClicked?.Invoke(this, e));
            menu.Items.Add("Video properties...", null, (s, e) => VideoPropertiesClicked?.Invoke(this, e));
            menu.Items.Add("Audio properties...", null, (s, e) => AudioPropertiesClicked?.Invoke(this, e));
            menu.Items.Add(new ToolStripSeparator());
            if (isDetached)
            {
                menu.Items.Add("Attach", null, (s, e) => AttachCameraRequested?.Invoke(this, e));
            }
            else
            {
                // false: the new form is not moved under the pointer.
                menu.Items.Add("Detach", null, (s, e) => DetachCameraRequested?.Invoke(this, new DetachedCameraEventArgs(this, false)));
            }

            menu.Items.Add("Remove camera", null, (s, e) => RemoveCameraClicked?.Invoke(this, e));
            ContextMenuStrip = menu;
            // Raised after ContextMenuStrip is assigned, so handlers read the new menu; a rebuild
            // for an empty slot raises nothing.
            ContextMenuReInitialized?.Invoke(this, EventArgs.Empty);
        }
    }
}
