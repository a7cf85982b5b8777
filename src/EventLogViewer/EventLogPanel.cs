/*
 * Shows the application's event log in a list that can be filtered to one camera, with a header
 * that switches between an expanded layout (list, camera combo, Save and Clear visible) and a
 * collapsed layout showing only the latest event text. New entries come in through the log's
 * EntryAdded event, are moved onto the UI thread, checked against the selected camera and
 * appended; the newest row is selected and scrolled into view unless the user has scrolled or
 * clicked away from it. Camera manager events rebuild m_CameraItems and the combo together, and
 * both keep the all-cameras item with id -1 at index 0. Clearing goes through a confirmation
 * dialog that can save first, and saving writes text files through a persister. Event log handlers
 * are attached in the constructor, but camera handlers and the combo's contents only arrive once
 * RefreshCameraState is called; Dispose detaches them again.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using AppEventLog;
using Application;
using ApplicationSettings;
using Cameras;
using CameraLogs;
using DSUtilities;
using DSUtilities.Controls.DSListView;
using DSUtilities.IO;
using DSUtilities.Localization;
using Helpers;
using SettingsAccess;
using SecurityMonitorPro.StringResource;
using SMPCustomControls;
using LogEntries;
using Themes;
using HiddenStrings;

namespace EventLogViewer
{
    /// <summary>
    /// Holds no entries of its own: the list view is always rebuilt from or appended to from
    /// m_EventLog, so removal and clearing act on the log and the list follows.
    /// </summary>
    internal sealed class EventLogPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// Sorted by name, with the all-cameras item inserted at index 0 after each sort. The combo
        /// is filled from this list, so both hold the same item objects, which RemoveCameraItem
        /// relies on when it removes an item from both.
        /// </summary>
        private readonly List<CameraFilterItem> m_CameraItems = new List<CameraFilterItem>();
        /// <summary>
        /// Found when the handle is created; its SizeChanged re-truncates the collapsed header
        /// text, and Dispose releases it.
        /// </summary>
        private Form m_ParentForm;
        /// <summary>
        /// Shared log taken from the factory; clearing, removal, filtering and the auto-save export
        /// all read or change it directly.
        /// </summary>
        private readonly IEventLog m_EventLog;
        /// <summary>
        /// Changed only through ViewerMode so that the layout and ModeChanged always follow a
        /// change.
        /// </summary>
        private EventLogViewerMode m_ViewerMode;
        /// <summary>
        /// Set by ToggleViewerMode so that the height change made by Expand or Collapse is not read
        /// back by PanelSizeChanged as a user resize; Expand and Collapse clear it again after they
        /// set Height.
        /// </summary>
        private bool m_UserResize;
        /// <summary>
        /// While true, SelectLastEntry neither selects nor scrolls to the newest row. It is set by
        /// scrolling or clicking, and cleared by the timer tick or after a clear.
        /// </summary>
        private bool m_AutoScrollSuspended;
        private ILogEntriesPersister m_EntriesPersister;
        /// <summary>
        /// -1 stands for all cameras. The getter refreshes this from the combo before returning it.
        /// </summary>
        private int m_SelectedCameraId;
        /// <summary>
        /// List height saved on collapse and added back on expand. PanelSizeChanged zeroes it, and
        /// ToggleViewerMode replaces a value no larger than the header with the default height.
        /// </summary>
        private int m_LastExpandedHeight;
        /// <summary>
        /// Latest entry text shown in the collapsed header; empty or null shows the no-event text
        /// instead.
        /// </summary>
        private string m_RecentEventText;
        private ILanguageManager m_LanguageManager;
        private IContainer components;
        private ImageList m_ImageListButtons;
        private DSPanel m_HeaderPanel;
        private DSButton m_ButtonExpandCollapse;
        private DSButton m_ButtonClear;
        private DSButton m_ButtonSave;
        private DSListView m_ListViewEntries;
        private ColumnHeader m_ColumnDate;
        private ColumnHeader m_ColumnTime;
        private ColumnHeader m_ColumnDescription;
        private DSComboBox m_ComboCameras;
        private ContextMenuStrip m_ContextMenuCamera;
        private ToolStripMenuItem m_MenuItemCameraSettings;
        private ToolStripMenuItem m_MenuItemCamera;
        private ImageList m_ImageListEntryTypes;
        /// <summary>
        /// Runs once for its two-minute interval after a click away from the newest row, then
        /// ScrollTimerTick lifts the suspension.
        /// </summary>
        private System.Windows.Forms.Timer m_ScrollTimer;
        /// <summary>
        /// Each custom event has its own lock, held both while handlers are added or removed and
        /// while they are raised.
        /// </summary>
        private readonly object m_EntriesUpdatedLock = new object();
        private readonly object m_ListResetLock = new object();
        private EventHandler m_EntriesUpdated;
        private EventHandler m_ListReset;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to the event log at once so that no entry is missed. The camera handlers are
        /// not attached here; that waits for RefreshCameraState.
        /// </summary>
        public EventLogPanel()
        {
            // Has to run before the list view is read below; m_ListViewEntries is null until this
            // call.
            InitializeComponent();

            m_EventLog = Factory.Instance.GetEventLog();
            m_EventLog.EntryAdded += OnEntryAdded;
            m_EventLog.EntriesCleared += OnEntriesCleared;
            // The field is assigned directly rather than through the LanguageManager property, so
            // LanguageChanged stays unsubscribed until that property is set.
            m_LanguageManager = DSUtilities.Localization.LanguageManager.Instance;
            // The designer height of the list is the first height Expand adds back.
            m_LastExpandedHeight = m_ListViewEntries.Height;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the ViewerMode setter after the new layout has been applied.
        /// </summary>
        public event EventHandler ModeChanged;

        /// <summary>
        /// Raised by SelectLastEntry after each row is added; the accessors share
        /// m_EntriesUpdatedLock with OnEntriesUpdated.
        /// </summary>
        public event EventHandler EntriesUpdated
        {
            add
            {
                lock (m_EntriesUpdatedLock)
                {
                    m_EntriesUpdated += value;
                }
            }
            remove
            {
                lock (m_EntriesUpdatedLock)
                {
                    m_EntriesUpdated -= value;
                }
            }
        }

        /// <summary>
        /// Raised when the list is emptied, either by ReloadEntries or after a clear.
        /// </summary>
        public event EventHandler ListReset
        {
            add
            {
                lock (m_ListResetLock)
                {
                    m_ListReset += value;
                }
            }
            remove
            {
                lock (m_ListResetLock)
                {
                    m_ListReset -= value;
                }
            }
        }

        private void OnModeChanged()
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot leave a null to invoke.
            EventHandler handler = ModeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnEntriesUpdated(EventArgs e)
        {
            // Handlers run while the lock is held, so no subscription can change during the call.
            lock (m_EntriesUpdatedLock)
            {
                if (m_EntriesUpdated != null)
                {
                    m_EntriesUpdated(this, e);
                }
            }
        }

        private void OnListReset(EventArgs e)
        {
            lock (m_ListResetLock)
            {
                if (m_ListReset != null)
                {
                    m_ListReset(this, e);
                }
            }
        }

        #endregion

        #region Properties

        public EventLogViewerMode ViewerMode
        {
            get { return m_ViewerMode; }
            set
            {
                // Setting the current value again returns early, so ModeChanged fires only on a
                // real change, and re-entrant sets from PanelSizeChanged stop here.
                if (m_ViewerMode == value)
                {
                    return;
                }

                m_ViewerMode = value;
                // The layout is applied before ModeChanged is raised, so listeners see the new
                // height.
                ApplyViewerMode();
                OnModeChanged();
            }
        }

        public int SelectedCameraId
        {
            get
            {
                // The combo is the source of truth: a value given to the setter is overwritten
                // whenever the combo names a known camera or sits on index 0. For example,
                // selecting the all-cameras item makes this return -1.
                UpdateSelectedCameraId();
                return m_SelectedCameraId;
            }
            set { m_SelectedCameraId = value; }
        }

        public ILanguageManager LanguageManager
        {
            private get { return m_LanguageManager; }
            // Moves the LanguageChanged subscription from the old manager to the new one, so
            // exactly one manager drives SetCultureInfo.
            set
            {
                if (m_LanguageManager != null)
                {
                    m_LanguageManager.LanguageChanged -= LanguageManagerLanguageChanged;
                }

                m_LanguageManager = value;
                m_LanguageManager.LanguageChanged += LanguageManagerLanguageChanged;
            }
        }

        public void SetPanelTheme(ControlsTheme theme)
        {
            // Only the header panel takes the theme; the list and buttons keep their designer
            // look.
            m_HeaderPanel.SelectedTheme = theme;
        }

        public void SetTheme(ControlsTheme theme) => SetPanelTheme(theme);

        public EventLogViewerMode GetWindowMode() => ViewerMode;

        public int GetSelectedCameraId() => SelectedCameraId;

        public void AttachLanguageManager(ILanguageManager manager) => LanguageManager = manager;

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the log entries to a file and returns the file name, or null when nothing was saved.
        /// </summary>
        public string ExportEntries(bool saveAs = false)
        {
            // With saveAs, the user picks the file and only the entries matching the combo filter
            // are written. Otherwise the file is a generated name in the configured folder and
            // every entry in the log is written.
            string fileName;
            IEnumerable<LogEntry> entries;

            if (saveAs)
            {
                fileName = GetSaveFileName();
                entries = GetFilteredEntries();
            }
            else
            {
                fileName = GetAutoSaveFileName();
                // ToList takes a snapshot, so entries added during the save are not written.
                entries = m_EventLog.Entries.ToList();
            }

            // A null name means the save dialog was cancelled or one of the folder checks stopped
            // the save; the null is passed back so that ConfirmClear can cancel the clear.
            if (fileName != null)
            {
                SaveEntries(fileName, entries);
            }

            return fileName;
        }

        public void ClearEntries()
        {
            // A hidden combo also counts as all cameras, so with one camera the whole log is
            // cleared.
            if (IsAllCamerasSelected())
            {
                ClearAllEntries();
                return;
            }

            ClearCameraEntries(m_ComboCameras.SelectedItem as CameraFilterItem);
        }

        public void RefreshCameraState()
        {
            // Camera events are subscribed before the combo is filled.
            SubscribeCameraEvents();

            // The header is set in expanded mode only; in collapsed mode it keeps showing the
            // recent event text.
            if (ViewerMode == EventLogViewerMode.Xp_Style)
            {
                ShowCameraHeader();
            }

            LoadCameras();
        }

        #endregion

        #region Layout

        private void ApplyViewerMode()
        {
            // Values other than the two styles leave the layout as it is.
            switch (m_ViewerMode)
            {
                case EventLogViewerMode.Xp_Style:
                    Expand();
                    return;
                case EventLogViewerMode.Stacked_Style:
                    Collapse();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Shows the list and grows the panel by the remembered list height. For example, a 25 px
        /// panel with 200 px remembered becomes 225 px. Image index 0 is the expanded-state button
        /// image.
        /// </summary>
        private void Expand()
        {
            SuspendLayout();
            m_ListViewEntries.Visible = true;
            m_ButtonExpandCollapse.ImageIndex = 0;
            SetHeaderControlsVisible(true);
            UpdateHeader();
            Height += m_LastExpandedHeight;
            // Cleared only after Height is set, so the SizeChanged raised by that change still saw
            // a toggle's flag.
            m_UserResize = false;
            ResumeLayout(true);
        }

        private void SetHeaderControlsVisible(bool visible)
        {
            m_ComboCameras.Visible = visible;
            m_ButtonSave.Visible = visible;
            m_ButtonClear.Visible = visible;
        }

        /// <summary>
        /// The list height has to be saved before the list is hidden, because Expand adds it back.
        /// The panel then shrinks to the header height, and button image index 1 marks the
        /// collapsed state.
        /// </summary>
        private void Collapse()
        {
            SuspendLayout();
            m_LastExpandedHeight = m_ListViewEntries.Height;
            m_ListViewEntries.Visible = false;
            m_ButtonExpandCollapse.ImageIndex = 1;
            SetHeaderControlsVisible(false);
            UpdateHeader();
            Height = m_HeaderPanel.Height;
            m_UserResize = false;
            ResumeLayout(true);
        }

        /// <summary>
        /// In collapsed mode the header shows the latest event; in any other mode it shows the
        /// camera title and combo.
        /// </summary>
        private void UpdateHeader()
        {
            if (m_ViewerMode == EventLogViewerMode.Stacked_Style)
            {
                ShowRecentEventText();
                return;
            }

            ShowCameraHeader();
        }

        private void ShowRecentEventText()
        {
            // After a clear the text is empty, so the header shows the no-event string.
            if (string.IsNullOrEmpty(m_RecentEventText))
            {
                m_HeaderPanel.PanelText = Strings.RecentEventNoEvent;
                return;
            }

            // The text is truncated once it is as wide as the header minus the expand button or
            // wider. For example, a 400 px header with a 100 px button leaves 300 px, so a 600 px
            // text gets cut.
            int textWidth = TextRenderer.MeasureText(m_RecentEventText, m_HeaderPanel.Font).Width;
            m_HeaderPanel.PanelText = textWidth >= m_HeaderPanel.Width - m_ButtonExpandCollapse.Width
                ? TruncateRecentEventText(textWidth)
                : m_RecentEventText;
        }

        private string TruncateRecentEventText(int textWidth)
        {
            // Keeps a share of the characters equal to the share of pixels that fit beside the
            // expand/collapse button. For example, 300 px left beside the button with a
            // 120-character text measuring 600 px keeps 300 * 120 / 600 = 60 characters.
            // Multiplying before dividing keeps the integer result from collapsing to zero; a header
            // no wider than the button keeps none.
            int length = Math.Max(0, m_HeaderPanel.Width - m_ButtonExpandCollapse.Width) * m_RecentEventText.Length / textWidth;
            // Clamps the length when the header is wide, so Substring never reads past the end.
            int visibleLength = length > m_RecentEventText.Length ? m_RecentEventText.Length : length;
            string visibleText = m_RecentEventText.Substring(0, visibleLength);
            // Both format and suffix strings come from the string table, and the kept text is
            // placed into them.
            return string.Format(StringLookup.GetString(24022), visibleText, StringLookup.GetString(50994));
        }

        private void ShowCameraHeader()
        {
            // The gap after the header text is -3 at 100% scaling or below and 13 above it. It is
            // multiplied by the scale factor where the combo is placed. For example, a 120 px text at scale 1.5
            // puts the combo at 120 + 13 * 1.5 = 139.
            int offset = DpiScaleFactors.ScaleFactorX <= 1d ? -3 : 13;

            // With no camera list the header text and combo are left as they are.
            if (CameraManager.Cameras == null)
            {
                return;
            }

            // With more than one camera the combo is shown and placed just after the measured
            // width of the header text.
            if (CameraManager.Cameras.Count() > 1)
            {
                m_HeaderPanel.PanelText = Strings.EventLogPanelHeaderShowEventLog;
                m_ComboCameras.Visible = true;
                int textWidth = TextRenderer.MeasureText(m_HeaderPanel.PanelText, m_HeaderPanel.Font).Width;
                m_ComboCameras.Left = (int)(textWidth + offset * DpiScaleFactors.ScaleFactorX);
                return;
            }

            // With one camera or none, the combo is hidden and an empty log also disables Save and
            // Clear.
            m_ComboCameras.Visible = false;

            if (!m_EventLog.Entries.Any())
            {
                m_ButtonClear.Enabled = false;
                m_ButtonSave.Enabled = false;
            }

            m_HeaderPanel.PanelText = Strings.EventLog;
        }

        /// <summary>
        /// Only stores the text; callers decide when the header shows it.
        /// </summary>
        private void SetRecentEventText(LogEntry logEntry)
        {
            string time = logEntry.DateTime.ToString(StringLookup.GetString(51166));
            m_RecentEventText = string.Format(StringLookup.GetString(51210), Strings.RecentEvent, time, logEntry.Description);
        }

        /// <summary>
        /// Sets m_UserResize before the mode change, so the resize made by Expand or Collapse does
        /// not reach PanelSizeChanged's mode logic.
        /// </summary>
        private void ToggleViewerMode()
        {
            m_UserResize = true;

            if (ViewerMode == EventLogViewerMode.Xp_Style)
            {
                ViewerMode = EventLogViewerMode.Stacked_Style;
                return;
            }

            // A remembered height no bigger than the header would expand to nothing. For example,
            // after PanelSizeChanged has zeroed it, the default event log height is used instead.
            if (m_LastExpandedHeight <= m_HeaderPanel.Height)
            {
                m_LastExpandedHeight = DialogHelper.GetDefaultEventLogHeight();
            }

            ViewerMode = EventLogViewerMode.Xp_Style;
        }

        /// <summary>
        /// Reapplies localized text, then lays the buttons out from right to left. For example,
        /// with the expand button at X 500 and Clear 60 px wide, Clear goes to 440; with Save 60 px
        /// wide at scale 1.25, Save goes to 440 - 60 - (int)8.75 = 372.
        /// </summary>
        private void SetCultureInfo(CultureInfo cultureInfo)
        {
            SuspendLayout();
            var resources = new ComponentResourceManager(typeof(EventLogPanel));
            resources.ApplyResources(m_ButtonClear, m_ButtonClear.Name, cultureInfo);
            resources.ApplyResources(m_ButtonSave, m_ButtonSave.Name, cultureInfo);
            UpdateHeader();

            m_ButtonClear.Location = new Point(m_ButtonExpandCollapse.Location.X - m_ButtonClear.Width, m_ButtonClear.Location.Y);
            m_ButtonSave.Location = new Point(m_ButtonClear.Location.X - m_ButtonSave.Width - (int)(7d * DpiScaleFactors.ScaleFactorX), m_ButtonSave.Location.Y);

            resources.ApplyResources(m_ColumnDate, StringLookup.GetString(51080), cultureInfo);
            resources.ApplyResources(m_ColumnTime, StringLookup.GetString(51104), cultureInfo);
            resources.ApplyResources(m_ColumnDescription, StringLookup.GetString(51128), cultureInfo);

            // The SelectedIndexChanged handler is detached while item 0 is swapped for one with
            // the new all-cameras text, so restoring the index doesn't reload the list.
            if (m_ComboCameras.Items.Count > 0)
            {
                m_ComboCameras.SelectedIndexChanged -= ComboCamerasSelectedIndexChanged;
                int selectedIndex = m_ComboCameras.SelectedIndex;
                m_ComboCameras.Items.RemoveAt(0);
                m_ComboCameras.Items.Insert(0, new CameraFilterItem(-1, Strings.AllCameras));
                m_ComboCameras.SelectedIndex = selectedIndex;
                m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
            }

            foreach (ToolStripMenuItem menuItem in m_ContextMenuCamera.Items)
            {
                resources.ApplyResources(menuItem, menuItem.Name, cultureInfo);
            }

            ResumeLayout(true);

            // Save and Clear are enabled whenever the list has rows, whatever state the resources
            // left them in.
            if (m_ListViewEntries.Items.Count > 0)
            {
                m_ButtonClear.Enabled = m_ButtonSave.Enabled = true;
            }
        }

        #endregion

        #region Camera list

        private void LoadCameras()
        {
            // With no cameras the combo stays empty, and GetFilteredEntries then returns null.
            if (!CameraManager.Cameras.Any())
            {
                return;
            }

            foreach (ICamera camera in CameraManager.Cameras)
            {
                m_CameraItems.Add(new CameraFilterItem(camera.Settings.Id, camera.Settings.DisplayName));
            }

            // Sorting happens before the all-cameras item is inserted, so that item stays first
            // regardless of camera names.
            m_CameraItems.Sort();
            m_CameraItems.Insert(0, new CameraFilterItem(-1, Strings.AllCameras));
            FillCameraCombo();
            SelectCurrentCamera();
        }

        private void FillCameraCombo()
        {
            // Appends to whatever the combo already holds.
            foreach (CameraFilterItem item in m_CameraItems)
            {
                m_ComboCameras.Items.Add(item);
            }
        }

        private void SelectCurrentCamera()
        {
            // FindString matches the start of an item's text; if nothing matches it returns -1 and
            // the selection is cleared. Reading SelectedCameraId here syncs from the combo first.
            m_ComboCameras.SelectedIndex = SelectedCameraId == -1
                ? 0
                : m_ComboCameras.FindString(GetCameraName(SelectedCameraId));
        }

        private void UpdateSelectedCameraId()
        {
            // Index 0 is always the all-cameras item.
            if (m_ComboCameras.SelectedIndex == 0)
            {
                SelectedCameraId = -1;
                return;
            }

            // Maps the combo text back to an id; a name that no camera has leaves the previous id
            // in place.
            int cameraId = GetCameraIdByName(m_ComboCameras.Text);
            if (cameraId != -1)
            {
                SelectedCameraId = cameraId;
            }
        }

        private static int GetCameraIdByName(string cameraName)
        {
            // The first camera whose display name matches case-insensitively wins, so duplicate
            // names resolve to one id.
            foreach (ICamera camera in CameraManager.Cameras.Where(camera => string.Compare(camera.Settings.DisplayName, cameraName, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return camera.Settings.Id;
            }

            return -1;
        }

        private static string GetCameraName(int cameraId)
        {
            // Returns null when no camera has the id.
            return CameraManager.Cameras
                .Where(camera => camera.Settings.Id == cameraId)
                .Select(camera => camera.Settings.DisplayName)
                .FirstOrDefault();
        }

        private void AddOrUpdateCameraItem(int cameraId, string displayName)
        {
            // Sets both thread cultures first, so the all-cameras text inserted below is in the
            // current language.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = m_LanguageManager.GetCurrentCultureInfo();

            if (m_CameraItems.Count > 0)
            {
                // Drops the all-cameras item so the sort below covers only cameras.
                m_CameraItems.RemoveAt(0);
            }

            // Removing any item with this id first turns an update into a replace, and an add for
            // a known id into a rename.
            RemoveCameraItem(cameraId);
            m_CameraItems.Add(new CameraFilterItem(cameraId, displayName));
            m_CameraItems.Sort();
            // The combo is cleared and refilled, which loses its selection; the camera event
            // handlers capture and restore it.
            m_ComboCameras.Items.Clear();
            m_CameraItems.Insert(0, new CameraFilterItem(-1, Strings.AllCameras));

            foreach (CameraFilterItem item in m_CameraItems)
            {
                m_ComboCameras.Items.Add(item);
            }
        }

        private void RemoveCameraItem(int cameraId)
        {
            // Stops after the first match. Removing from Items while the enumeration continues
            // would fail on the next step, and one id is expected once.
            foreach (object item in m_ComboCameras.Items.Cast<object>().Where(item => ((CameraFilterItem)item).CameraId == cameraId))
            {
                m_ComboCameras.Items.Remove(item);
                m_CameraItems.Remove((CameraFilterItem)item);
                break;
            }
        }

        /// <summary>
        /// Reads the entry stored in the Tag of the first selected row. Only the two camera entry
        /// types carry an id, so any other entry, or no selection, gives -1.
        /// </summary>
        private int GetSelectedEntryCameraId()
        {
            if (m_ListViewEntries.SelectedItems.Count <= 0)
            {
                return -1;
            }

            var logEntry = (LogEntry)m_ListViewEntries.SelectedItems[0].Tag;

            if (logEntry == null)
            {
                return -1;
            }

            var cameraLogEntry = logEntry as CameraLogEntry;
            var eventLogEntry = logEntry as PlainCameraLogs.EventLogEntry;

            if (cameraLogEntry != null)
            {
                return cameraLogEntry.CameraId;
            }

            if (eventLogEntry != null)
            {
                return eventLogEntry.CameraId;
            }

            return -1;
        }

        private void SubscribeCameraEvents()
        {
            // Each handler is registered through the camera manager instance; UnsubscribeEvents
            // removes the same three.
            CameraManager.GetInstance().AddCameraAdded(OnCameraAdded);
            CameraManager.GetInstance().AddCameraUpdated(OnCameraUpdated);
            CameraManager.GetInstance().AddCameraRemoved(OnCameraRemoved);
        }

        /// <summary>
        /// Detaches the camera, log and language handlers; the parent form handler is released
        /// separately in Dispose.
        /// </summary>
        private void UnsubscribeEvents()
        {
            CameraManager.GetInstance().RemoveCameraAdded(OnCameraAdded);
            CameraManager.GetInstance().RemoveCameraUpdated(OnCameraUpdated);
            CameraManager.GetInstance().RemoveCameraRemoved(OnCameraRemoved);
            m_EventLog.EntryAdded -= OnEntryAdded;
            m_EventLog.EntriesCleared -= OnEntriesCleared;

            if (m_LanguageManager != null)
            {
                m_LanguageManager.LanguageChanged -= LanguageManagerLanguageChanged;
            }
        }

        #endregion

        #region Entries

        private void ReloadEntries()
        {
            // The list is emptied and the buttons disabled first; SelectLastEntry enables them
            // again once the first row is added.
            m_ListViewEntries.Items.Clear();
            OnListReset(new EventArgs());
            m_ButtonClear.Enabled = m_ButtonSave.Enabled = false;

            IEnumerable<LogEntry> entries = GetFilteredEntries();

            // Null means no usable combo selection, which leaves the list empty.
            if (entries == null)
            {
                return;
            }

            foreach (LogEntry entry in entries)
            {
                AddEntry(entry);
            }
        }

        /// <summary>
        /// With camera 3 selected, the result holds entries whose CameraId is 3 plus every entry
        /// that is not a camera entry. The all-cameras id -1 copies the whole log.
        /// </summary>
        private IEnumerable<LogEntry> GetFilteredEntries()
        {
            if (m_ComboCameras.SelectedItem == null)
            {
                return null;
            }

            var selectedCameraInfo = m_ComboCameras.SelectedItem as CameraFilterItem;

            if (selectedCameraInfo == null)
            {
                return null;
            }

            if (selectedCameraInfo.CameraId == -1)
            {
                return m_EventLog.Entries.ToList();
            }

            return m_EventLog.GetAll(entry =>
            {
                var cameraEntry = entry as SecurityMonitorPro.ICameraLogEntry;
                return cameraEntry == null || cameraEntry.CameraId == selectedCameraInfo.CameraId;
            }).ToList();
        }

        private void AddEntry(LogEntry logEntry)
        {
            // Posts itself to the UI thread without waiting and returns, so callers on other
            // threads are not blocked.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => AddEntry(logEntry)));
                return;
            }

            // Column one is the date and column two the time, both using formats from the string
            // table; the entry is kept in Tag for context menu and camera lookups.
            var item = new ListViewItem(logEntry.DateTime.ToString(StringLookup.GetString(51000)))
            {
                Tag = logEntry,
                ImageIndex = GetImageIndex(logEntry.EntryType)
            };

            item.SubItems.Add(logEntry.DateTime.ToString(
                string.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(51026), StringLookup.GetString(51038)),
                CultureInfo.CurrentUICulture));

            var hyperlinkedEntry = logEntry as HyperlinkedLogEntry;

            // Links are copied into the list view's own Link type, so the owner-drawn list can
            // draw clickable text and raise LinkTextClicked.
            if (hyperlinkedEntry != null)
            {
                List<Link> links = hyperlinkedEntry.Links
                    .Select(link => new Link(link.Start, link.Length, link.Command, link.CommandArgs))
                    .ToList();
                item.SubItems.Add(new ListViewSubItemExtended(item, logEntry.Description, links));
            }
            else
            {
                item.SubItems.Add(logEntry.Description);
            }

            m_ListViewEntries.Items.Add(item);
            SelectLastEntry();
        }

        /// <summary>
        /// Synchronized locks on the panel instance for each call, so concurrent callers select the
        /// last row one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SelectLastEntry()
        {
            // Auto-scroll selects the newest row and brings it into view unless the user suspended
            // it.
            if (!m_AutoScrollSuspended && m_ListViewEntries.Items.Count > 0)
            {
                ListViewItem lastItem = m_ListViewEntries.Items[m_ListViewEntries.Items.Count - 1];

                if (lastItem != null)
                {
                    lastItem.Selected = true;

                    // EnsureVisible runs only when that row is the sole selection; MultiSelect is
                    // false in the designer.
                    if (m_ListViewEntries.SelectedItems.Count == 1)
                    {
                        lastItem.EnsureVisible();
                    }
                }
            }

            // Enables Save and Clear when the first row arrives after a reset.
            if (m_ListViewEntries.Items.Count != 0 && !m_ButtonClear.Enabled && !m_ButtonSave.Enabled)
            {
                m_ButtonClear.Enabled = m_ButtonSave.Enabled = true;
            }

            // Raised for every row added, including each row during a full reload.
            OnEntriesUpdated(new EventArgs());
        }

        private static int GetImageIndex(LogEntryType entryType)
        {
            // The entry type's value is the image index: type 2 uses image 2, and anything outside
            // 0 to 2 throws, because the image list holds three images.
            int imageIndex = (int)entryType;

            if (imageIndex < 0 || imageIndex > 2)
            {
                throw new ArgumentOutOfRangeException(StringLookup.GetString(51058));
            }

            return imageIndex;
        }

        private bool IsAllCamerasSelected()
        {
            // A hidden combo means a single camera or none, which counts as all cameras.
            if (!m_ComboCameras.Visible)
            {
                return true;
            }

            string selectedText = m_ComboCameras.SelectedItem.ToString();
            // Compares the displayed text with the localized all-cameras string, so a camera with
            // that same name would also count as all cameras.
            return selectedText.Equals(Strings.AllCameras);
        }

        private void ClearAllEntries()
        {
            // The dialog is disposed when the using block ends, whether the clear happens or not.
            using (var dialog = new ConfirmActionDialog())
            {
                if (!ConfirmClear(dialog))
                {
                    return;
                }

                // The list view is emptied by OnEntriesCleared when the log raises EntriesCleared.
                m_EventLog.Clear();
                ResetAfterClear();
            }
        }

        private void ClearCameraEntries(CameraFilterItem camera)
        {
            // The dialog is given the camera name taken from ToString.
            using (var dialog = new ConfirmActionDialog(camera.ToString()))
            {
                if (!ConfirmClear(dialog))
                {
                    return;
                }

                // Removes only camera entries with this id; entries that aren't camera entries
                // stay.
                m_EventLog.RemoveAll(CreateCameraFilter(camera));
                ResetAfterClear();
            }
        }

        private bool ConfirmClear(ConfirmActionDialog dialog)
        {
            // SaveAndClear clears only when the save returned a file name, so a cancelled save
            // dialog also cancels the clear. Cancel and any other result keep the log.
            switch (dialog.ShowConfirmation())
            {
                case ConfirmActionDialog.ConfirmActionResult.SaveAndClear:
                    string fileName = ExportEntries(true);
                    return !string.IsNullOrEmpty(fileName);
                case ConfirmActionDialog.ConfirmActionResult.ClearWithoutSaving:
                    return true;
                case ConfirmActionDialog.ConfirmActionResult.Cancel:
                    return false;
                default:
                    return false;
            }
        }

        private void ResetAfterClear()
        {
            // Does not rebuild the list; it resets the buttons, auto-scroll and the collapsed
            // header text, then tells listeners the list was reset.
            m_ButtonClear.Enabled = m_ButtonSave.Enabled = false;
            m_AutoScrollSuspended = false;
            m_RecentEventText = string.Empty;
            OnListReset(new EventArgs());
        }

        private static Predicate<LogEntry> CreateCameraFilter(CameraFilterItem selectedCamera)
        {
            // Unlike GetFilteredEntries, entries that are not camera entries return false here, so
            // clearing one camera keeps general entries.
            return entry =>
            {
                var cameraEntry = entry as SecurityMonitorPro.ICameraLogEntry;
                return cameraEntry != null && cameraEntry.CameraId == selectedCamera.CameraId;
            };
        }

        #endregion

        #region Saving

        private string GetSaveFileName()
        {
            // Checks run in this order, and each failure shows its own dialog and returns null: a
            // network folder with no network, denied access, a folder that doesn't exist, a
            // cancelled dialog, then an existing file that can't be written.
            using (var saveFileDialog = new SaveFileDialog())
            {
                string folder = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder;

                if (SecurityMonitorPro.NativeMethods.IsNetworkPath(folder) && !NetworkInterface.GetIsNetworkAvailable())
                {
                    string message = string.Format(
                        StringLookup.GetString(2186),
                        Strings.UnableToSaveEventLog,
                        Environment.NewLine,
                        Strings.EventLogFolderIsNotAvailable,
                        Strings.PleaseCheckYourNetworkConnectionOrSelectADifferentFolder);
                    DialogHelper.ShowNetworkFolderError(message, folder, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.EventLogging);
                    return null;
                }

                if (!IsEventLogFolderAccessible())
                {
                    ShowFolderAccessDenied(folder);
                    return null;
                }

                if (LogEntryFactory.IsFolderMissing(folder))
                {
                    DialogHelper.ShowFolderCheckDialog(SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.EventLogging, folder);
                    return null;
                }

                if (!ShowSaveDialog(saveFileDialog))
                {
                    return null;
                }

                // The && order matters: the access check runs only for an existing file, and the
                // message box only when a deny rule is found. With OK as its only button, it
                // returns OK, and null follows.
                if (File.Exists(Path.Combine(SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder, saveFileDialog.FileName)) &&
                    !CanWriteFile(saveFileDialog.FileName) &&
                    MessageBox.Show(
                        string.Format(StringLookup.GetString(31640), Strings.AccessDeniedToFile, Environment.NewLine, Strings.PleaseSelectDiffererntFileName),
                        Strings.AccessDeniedToFileMsgBoxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    return null;
                }

                return saveFileDialog.FileName;
            }
        }

        private bool ShowSaveDialog(FileDialog dialog)
        {
            // FilterIndex is 1-based, so the first filter in the localized filter string is
            // preselected.
            dialog.InitialDirectory = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder;
            dialog.Filter = Strings.SaveTextFileFilter;
            dialog.FilterIndex = 1;

            string fileName = GetSuggestedFileName();

            // An empty suggestion leaves the dialog's own file name in place.
            if (!string.IsNullOrEmpty(fileName))
            {
                dialog.FileName = fileName;
            }

            return dialog.ShowDialog() == DialogResult.OK;
        }

        private string GetSuggestedFileName()
        {
            IFileValidator fileValidator = IOFactory.Instance.CreateFileValidator();

            // With a hidden combo, or the all-cameras item selected, the suggested name uses an
            // empty prefix.
            if (m_ComboCameras.Visible)
            {
                var selectedCamera = m_ComboCameras.SelectedItem as CameraFilterItem;

                if (selectedCamera != null)
                {
                    if (selectedCamera.CameraId == -1)
                    {
                        return string.Format(CultureInfo.CurrentUICulture, fileValidator.GetDefaultFileName(string.Empty));
                    }

                    string cameraName = GetCameraName(selectedCamera.CameraId);

                    // A camera that no longer exists gives an empty suggestion.
                    if (cameraName == null)
                    {
                        return string.Empty;
                    }

                    // The camera name and the date-time separator are passed to the validator as
                    // the prefix of the default name.
                    return string.Format(CultureInfo.CurrentUICulture, "{0}", fileValidator.GetDefaultFileName(cameraName + Strings.DateTimeSeparator));
                }
            }

            return string.Format(CultureInfo.CurrentUICulture, fileValidator.GetDefaultFileName(string.Empty));
        }

        private static string GetAutoSaveFileName()
        {
            // No dialog or folder checks here: the path is the configured folder joined with the
            // default name and the save extension.
            string folder = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder;
            string fileName = IOFactory.Instance.CreateFileValidator().GetDefaultFileName(string.Empty) + Strings.SaveFileExtenstion;
            return Path.Combine(folder, fileName);
        }

        private void SaveEntries(string fileName, IEnumerable<LogEntry> entries)
        {
            // A new persister is created for every save and stored in the field.
            m_EntriesPersister = Factory.Instance.CreateTextLogEntriesPersister();
            m_EntriesPersister.SaveLogEntries(entries, fileName);
        }

        private static bool IsEventLogFolderAccessible()
        {
            string folder = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder;
            // The folder path is trimmed before validation, and only an AccessDenied result counts
            // as inaccessible; any other result lets the save go on.
            return IOFactory.Instance.CreateDirectoryValidator().Validate(folder.Trim(), true, true).DirectoryValidationResultType
                   != DirectoryValidationResultType.AccessDenied;
        }

        private static bool CanWriteFile(string fileName)
        {
            // Reads explicit and inherited rules as security identifiers; a single Deny rule for
            // any identity makes this false.
            return File.GetAccessControl(fileName)
                .GetAccessRules(true, true, typeof(SecurityIdentifier))
                .Cast<FileSystemAccessRule>()
                .All(rule => rule.AccessControlType != AccessControlType.Deny);
        }

        private static void ShowFolderAccessDenied(string folder)
        {
            // Shows the connection-check dialog with a message that combines the unable-to-save,
            // access-denied and what-next strings.
            DialogHelper.ShowConnectionCheckDialog(
                folder,
                string.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(2186), Strings.EventLogUnableToSaveLog, Environment.NewLine, Strings.AccessToEventLogFolderIsDenied, Strings.WhatWouldYouLikeToDo),
                Strings.FolderAcessDeniedDialogTitle,
                SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.EventLogging);
        }

        #endregion

        #region Event Handlers

        #region Camera events

        /// <summary>
        /// Handles the camera added event of the camera manager.
        /// </summary>
        private void OnCameraAdded(object sender, SecurityMonitorPro.CameraEventArgs e)
        {
            // The handler is detached so that rebuilding the combo does not reload the list, and
            // the selected item is captured before AddOrUpdateCameraItem clears the combo.
            m_ComboCameras.SelectedIndexChanged -= ComboCamerasSelectedIndexChanged;
            var cameraInfo = m_ComboCameras.SelectedItem as CameraFilterItem;

            AddOrUpdateCameraItem(e.Camera.Settings.Id, e.Camera.Settings.DisplayName);

            // Reaching two cameras is the moment the combo has to appear in expanded mode.
            if (CameraManager.Cameras.Count() == 2)
            {
                if (ViewerMode == EventLogViewerMode.Xp_Style)
                {
                    ShowCameraHeader();
                }
            }

            // With no previous selection the all-cameras item is selected.
            if (cameraInfo == null)
            {
                m_ComboCameras.SelectedIndex = 0;
                m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
                return;
            }

            // The previous selection is restored by camera id through the current name.
            m_ComboCameras.SelectedIndex = cameraInfo.CameraId == -1
                ? 0
                : m_ComboCameras.FindString(GetCameraName(cameraInfo.CameraId));

            m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
        }

        /// <summary>
        /// Handles the camera updated event of the camera manager.
        /// </summary>
        private void OnCameraUpdated(object sender, SecurityMonitorPro.CameraEventArgs e)
        {
            // Same detach, capture and rebuild steps as OnCameraAdded, without the header update.
            m_ComboCameras.SelectedIndexChanged -= ComboCamerasSelectedIndexChanged;
            var cameraInfo = m_ComboCameras.SelectedItem as CameraFilterItem;

            AddOrUpdateCameraItem(e.Camera.Settings.Id, e.Camera.Settings.DisplayName);

            if (cameraInfo == null)
            {
                m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
                return;
            }

            if (cameraInfo.CameraId == -1)
            {
                m_ComboCameras.SelectedIndex = 0;
            }
            else
            {
                // If the renamed camera is the selected one, it is found again under its new
                // display name.
                if (cameraInfo.CameraId == e.Camera.Settings.Id)
                {
                    m_ComboCameras.SelectedIndex = m_ComboCameras.FindString(e.Camera.Settings.DisplayName);
                }
                else
                {
                    m_ComboCameras.SelectedIndex = m_ComboCameras.FindString(GetCameraName(cameraInfo.CameraId));
                }
            }

            m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
        }

        /// <summary>
        /// Handles the camera removed event of the camera manager.
        /// </summary>
        private void OnCameraRemoved(object sender, SecurityMonitorPro.CameraEventArgs e)
        {
            // Captures the selection before the camera's item leaves the combo.
            m_ComboCameras.SelectedIndexChanged -= ComboCamerasSelectedIndexChanged;
            var cameraInfo = m_ComboCameras.SelectedItem as CameraFilterItem;

            RemoveCameraItem(e.Camera.Settings.Id);

            // Below two cameras, UpdateHeader hides the combo in expanded mode or refreshes the
            // text in collapsed mode.
            if (CameraManager.Cameras.Count() < 2)
            {
                UpdateHeader();
            }

            if (cameraInfo == null)
            {
                m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
                return;
            }

            // The handler is reattached before the reset below, so switching to all cameras
            // reloads the list.
            m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;

            if (cameraInfo.CameraId != e.Camera.Settings.Id)
            {
                return;
            }

            m_ComboCameras.SelectedIndex = 0;
            SelectedCameraId = -1; // Show all cameras
        }

        #endregion

        #region Event log events

        /// <summary>
        /// Handles the EntryAdded event of the event log.
        /// </summary>
        private void OnEntryAdded(object sender, EntryAddedEventArgs e)
        {
            // If this method was called from a different thread than the one used to create the handle
            // of this form then you need to marshal the method call to the correct thread otherwise you
            // will get a InvalidOperationException
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => OnEntryAdded(sender, e)));
                return;
            }

            // The recent text is updated in both modes, so collapsing later shows the latest
            // event.
            SetRecentEventText(e.LogEntry);

            switch (ViewerMode)
            {
                case EventLogViewerMode.Stacked_Style:
                    UpdateHeader();

                    // On the first entry in the log, the entry is added unfiltered and the panel
                    // takes the default height. If m_UserResize is false and that height exceeds
                    // the header, PanelSizeChanged then switches the panel to expanded.
                    if (m_EventLog.Entries.Count() == 1)
                    {
                        AddEntry(e.LogEntry);
                        Height = DialogHelper.GetDefaultEventLogHeight();
                    }
                    else
                    {
                        SecurityMonitorPro.ICameraLogEntry entry = e.LogEntry as SecurityMonitorPro.ICameraLogEntry;
                        // Non-camera entries always pass; camera entries pass only for all cameras
                        // (-1) or a matching id.
                        if (entry == null || SelectedCameraId == -1 || entry.CameraId == SelectedCameraId)
                        {
                            AddEntry(e.LogEntry);
                        }
                    }

                    break;
                case EventLogViewerMode.Xp_Style:

                    // In expanded mode the filter comes from the combo item itself; with the combo
                    // hidden, every entry is added.
                    if (m_ComboCameras.Visible && m_ComboCameras.SelectedIndex >= 0)
                    {
                        var item = m_ComboCameras.SelectedItem as CameraFilterItem;

                        // Returning here also skips hiding the context menu.
                        if (item == null)
                        {
                            return;
                        }

                        SecurityMonitorPro.ICameraLogEntry entry = e.LogEntry as SecurityMonitorPro.ICameraLogEntry;
                        if (entry == null || item.CameraId == -1 || entry.CameraId == item.CameraId)
                        {
                            AddEntry(e.LogEntry);
                        }
                    }
                    else
                    {
                        AddEntry(e.LogEntry);
                    }

                    break;
            }

            // If this method was called from a different thread than the one used to create the handle
            // of this form then you need to marshal the method call to the correct thread otherwise you
            // will get a InvalidOperationException
            if (InvokeRequired)
            {
                BeginInvoke((Action)m_ContextMenuCamera.Hide);
                return;
            }
            // Any open camera context menu is closed whenever an entry is processed.
            m_ContextMenuCamera.Hide();
        }

        /// <summary>
        /// Handles the EntriesCleared event of the event log.
        /// </summary>
        private void OnEntriesCleared(object sender, EventArgs e)
        {
            // If this method was called from a different thread than the one used to create the handle
            // of this form then you need to marshal the method call to the correct thread otherwise you
            // will get a InvalidOperationException
            if (InvokeRequired)
            {
                // Uses Invoke rather than BeginInvoke, so the thread that cleared the log waits
                // until the list is emptied.
                Invoke((MethodInvoker)(() => OnEntriesCleared(sender, e)));
                return;
            }

            m_ListViewEntries.Items.Clear();
        }

        #endregion

        #region Panel Events

        /// <summary>
        /// Handles the SizeChanged event of the parent form.
        /// </summary>
        private void ParentFormSizeChanged(object sender, EventArgs e)
        {
            // Only the collapsed header depends on width, so it is re-truncated on each parent
            // resize.
            if (ViewerMode != EventLogViewerMode.Stacked_Style)
            {
                return;
            }

            ShowRecentEventText();
        }

        /// <summary>
        /// Handles the SizeChanged event of the this control.
        /// </summary>
        private void PanelSizeChanged(object sender, EventArgs e)
        {
            // Resizes made by a toggle are ignored while m_UserResize is set.
            if (m_UserResize)
            {
                return;
            }

            // After an outside resize the height decides the mode. For example, a 25 px panel with
            // a 25 px header becomes Stacked_Style, and anything taller becomes Xp_Style. Zeroing
            // the remembered height means Expand then adds nothing.
            m_LastExpandedHeight = 0;
            ViewerMode = Height <= m_HeaderPanel.Height ? EventLogViewerMode.Stacked_Style : EventLogViewerMode.Xp_Style;
        }

        #endregion

        #region List panel events

        /// <summary>
        /// Suspends auto-scroll while the newest row is scrolled out of view.
        /// </summary>
        private void ListViewScrolled(object sender, EventArgs e)
        {
            // Auto-scroll is suspended while the newest (last) row is scrolled out of view.
            m_AutoScrollSuspended = m_ListViewEntries.Items.Count > 0 && !m_ListViewEntries.ClientRectangle.IntersectsWith(m_ListViewEntries.Items[m_ListViewEntries.Items.Count - 1].Bounds);
        }

        /// <summary>
        /// Handles the LinkTextClicked event of the entries list view.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void ListViewLinkTextClicked(object sender, DSUtilities.Controls.DSListView.LinkClickedEventArgs e)
        {
            // Right clicks are left to ListViewMouseClick.
            if (e.MouseButtons == MouseButtons.Right)
            {
                return;
            }

            // Links without an ICommand in Tag do nothing.
            var command = e.Link.Tag as ICommand;

            if (command == null)
            {
                return;
            }

            // The notification window tied to the command is closed first, then the command runs
            // with the link data as its arguments.
            DialogHelper.CloseNotificationWindow(DialogHelper.GetNotificationWindowType(command));
            command.Execute(e.Link.LinkData as CommandArgs);
        }

        /// <summary>
        /// Handles the Click event of the entries list view.
        /// </summary>
        private void ListViewClick(object sender, EventArgs e)
        {
            // A click that leaves the newest row selected, or selects nothing, keeps auto-scroll
            // running.
            if (m_ListViewEntries.SelectedItems.Count == 0 ||
                m_ListViewEntries.Items[m_ListViewEntries.Items.Count - 1].Selected)
            {
                return;
            }

            // Clicking an older row keeps new entries from moving the selection away from it until
            // the timer ticks.
            m_AutoScrollSuspended = true;
            m_ScrollTimer.Enabled = true;
        }

        /// <summary>
        /// Handles the MouseClick event of the entries list view.
        /// </summary>
        private void ListViewMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            // Rows without a camera id get no menu.
            int cameraId = GetSelectedEntryCameraId();

            if (cameraId == -1)
            {
                return;
            }

            // The menu is disabled when the camera behind the entry no longer exists, so its items
            // can't act on it.
            m_ContextMenuCamera.Enabled = CameraManager.Cameras.Any(camera => camera.Settings.Id == cameraId);

            // The menu opens only when the click lands on a row that holds one of the two camera
            // entry types.
            var result = m_ListViewEntries.HitTest(e.Location);
            if (result.Item == null)
            {
                return;
            }
            var logEntry = result.Item.Tag as LogEntry;

            if (logEntry == null)
            {
                return;
            }

            if ((logEntry is PlainCameraLogs.EventLogEntry) ||
                (logEntry is CameraLogEntry))
            {
                m_ContextMenuCamera.Show(m_ListViewEntries, e.Location);
            }
        }

        #endregion

        #region Camera list

        /// <summary>
        /// Handles the SelectedIndexChanged event of the cameras combo box.
        /// </summary>
        private void ComboCamerasSelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change of selection, including programmatic ones made while the handler is
            // attached, rebuilds the whole list.
            ReloadEntries();
        }

        /// <summary>
        /// Handles the ItemClicked event of the camera context menu.
        /// </summary>
        private void ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            int cameraId = GetSelectedEntryCameraId();
            if (cameraId == -1)
            {
                return;
            }

            // MergeIndex is set in InitializeComponent: 0 for the camera settings item and 1 for
            // the other camera item; any other value throws.
            int mergeIndex = e.ClickedItem.MergeIndex;
            switch (mergeIndex)
            {
                case 0:
                    // Camera Settings
                    DialogHelper.OpenCameraSettings(cameraId);
                    break;
                case 1:
                    DialogHelper.NotifyCameraChanged(cameraId);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(e.ClickedItem.MergeIndex.ToString(CultureInfo.CurrentUICulture));
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Handles the Click event of the save button.
        /// </summary>
        private void ButtonSaveClick(object sender, EventArgs e)
        {
            // The returned file name is ignored here; null simply means nothing was saved.
            ExportEntries(true);
        }

        /// <summary>
        /// Handles the Click event of the clear button.
        /// </summary>
        private void ButtonClearClick(object sender, EventArgs e)
        {
            // Goes through the same confirm, optional save and clear path as the public method.
            ClearEntries();
        }

        /// <summary>
        /// Handles the Click event of the expand or collapse button.
        /// </summary>
        private void ButtonExpandCollapseClick(object sender, EventArgs e)
        {
            // Sets the user-resize flag and flips the mode.
            ToggleViewerMode();
        }

        #endregion

        /// <summary>
        /// The timer fires two minutes after the user scrolls up or clicks
        /// </summary>
        private void ScrollTimerTick(object sender, EventArgs e)
        {
            // Disabling the timer makes it fire only once per start.
            m_AutoScrollSuspended = false;
            m_ScrollTimer.Enabled = false;
        }

        /// <summary>
        /// Handles the DoubleClick event of the header panel.
        /// </summary>
        private void HeaderPanelDoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the header toggles like the expand or collapse button.
            ToggleViewerMode();
        }

        #endregion

        #region Base Implementation

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // FindForm returns null when the panel is not on a form yet; in that case parent
            // resizes are not tracked.
            m_ParentForm = FindForm();

            if (m_ParentForm == null)
            {
                return;
            }

            m_ParentForm.SizeChanged += ParentFormSizeChanged;
        }

        /// <summary>
        /// Handles the LanguageChanged event of the LanguageManager control.
        /// </summary>
        private void LanguageManagerLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Both thread cultures are set before SetCultureInfo, so the Strings values read there
            // come out in the new language.
            Thread.CurrentThread.CurrentUICulture = m_LanguageManager.GetCurrentCultureInfo();
            Thread.CurrentThread.CurrentCulture = m_LanguageManager.GetCurrentCultureInfo();
            SetCultureInfo(LanguageManager.GetCurrentCultureInfo());
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on an explicit dispose with designer components present;
            // the parent form handler is removed in every case.
            if (disposing && components != null)
            {
                UnsubscribeEvents();
                components.Dispose();
            }

            if (m_ParentForm != null)
            {
                m_ParentForm.SizeChanged -= ParentFormSizeChanged;
                m_ParentForm = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the child controls, taking resource keys and control names from the string table.
        /// Other methods depend on values set here: button image indexes 0 and 1, the menu
        /// MergeIndex values 0 and 1, the two-minute timer, the drop-down-list combo, and the
        /// single-select, owner-drawn list that shows links and three entry-type images.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(EventLogPanel));
            ColorInformation expandButtonColors = CreateButtonColorInformation();
            ColorInformation clearButtonColors = CreateButtonColorInformation();
            ColorInformation saveButtonColors = CreateButtonColorInformation();
            m_ImageListButtons = new ImageList(components);
            m_HeaderPanel = new DSPanel();
            m_ComboCameras = new DSComboBox();
            m_ButtonExpandCollapse = new DSButton();
            m_ButtonClear = new DSButton();
            m_ButtonSave = new DSButton();
            m_ContextMenuCamera = new ContextMenuStrip(components);
            m_MenuItemCameraSettings = new ToolStripMenuItem();
            m_MenuItemCamera = new ToolStripMenuItem();
            m_ListViewEntries = new DSListView();
            m_ColumnDate = new ColumnHeader();
            m_ColumnTime = new ColumnHeader();
            m_ColumnDescription = new ColumnHeader();
            m_ImageListEntryTypes = new ImageList(components);
            m_ScrollTimer = new System.Windows.Forms.Timer(components);
            m_HeaderPanel.SuspendLayout();
            m_ContextMenuCamera.SuspendLayout();
            SuspendLayout();
            //
            // m_ImageListButtons
            //
            m_ImageListButtons.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.GetString(51236));
            m_ImageListButtons.TransparentColor = Color.Transparent;
            m_ImageListButtons.Images.SetKeyName(0, StringLookup.GetString(51288));
            m_ImageListButtons.Images.SetKeyName(1, StringLookup.GetString(51308));
            m_ImageListButtons.Images.SetKeyName(2, StringLookup.GetString(51324));
            m_ImageListButtons.Images.SetKeyName(3, StringLookup.GetString(51356));
            //
            // m_HeaderPanel
            //
            resources.ApplyResources(m_HeaderPanel, StringLookup.GetString(51384));
            m_HeaderPanel.BasePanelBackgroundStyle = ControlsBackgroundStyle.Gradient;
            m_HeaderPanel.BasePanelBorderColor = Color.FromArgb(159, 178, 199);
            m_HeaderPanel.BasePanelBorderSides = ToolStripStatusLabelBorderSides.None;
            m_HeaderPanel.BasePanelFontColor = Color.FromArgb(30, 57, 91);
            m_HeaderPanel.BasePanelGradientBeginColor = Color.FromArgb(207, 221, 238);
            m_HeaderPanel.BasePanelGradientEndColor = Color.FromArgb(152, 174, 197);
            m_HeaderPanel.BasePanelSolidColor = Color.FromArgb(207, 221, 238);
            m_HeaderPanel.BorderWidth = 1;
            m_HeaderPanel.Controls.Add(m_ComboCameras);
            m_HeaderPanel.Controls.Add(m_ButtonExpandCollapse);
            m_HeaderPanel.Controls.Add(m_ButtonClear);
            m_HeaderPanel.Controls.Add(m_ButtonSave);
            m_HeaderPanel.GradientMode = LinearGradientMode.Vertical;
            m_HeaderPanel.HeaderPanelBackgroundStyle = default(ControlsBackgroundStyle);
            m_HeaderPanel.HeaderPanelBorderColor = Color.FromArgb(159, 178, 199);
            m_HeaderPanel.HeaderPanelBorderSides = ToolStripStatusLabelBorderSides.None;
            m_HeaderPanel.HeaderPanelFontColor = Color.FromArgb(30, 57, 91);
            m_HeaderPanel.HeaderPanelGradientBeginColor = Color.FromArgb(207, 221, 238);
            m_HeaderPanel.HeaderPanelGradientEndColor = Color.FromArgb(181, 196, 212);
            m_HeaderPanel.HeaderPanelSolidColor = Color.FromArgb(181, 196, 212);
            m_HeaderPanel.HorizontalTextAlign = StringAlignment.Near;
            m_HeaderPanel.LeftMarginSpace = 5;
            m_HeaderPanel.Name = StringLookup.GetString(51384);
            m_HeaderPanel.PanelText = StringLookup.GetString(51406);
            m_HeaderPanel.Rotation = default(RotationType);
            m_HeaderPanel.SelectedPanelMode = default(PanelMode);
            m_HeaderPanel.SelectedTheme = default(ControlsTheme);
            m_HeaderPanel.TextDirection = default(Direction);
            m_HeaderPanel.ThemedPanelBackgroundStyle = default(ControlsBackgroundStyle);
            m_HeaderPanel.ThemedPanelBorderColor = Color.FromArgb(159, 178, 199);
            m_HeaderPanel.ThemedPanelBorderSides = ToolStripStatusLabelBorderSides.None;
            m_HeaderPanel.ThemedPanelFontColor = Color.FromArgb(30, 57, 91);
            m_HeaderPanel.ThemedPanelGradientBeginColor = Color.FromArgb(239, 246, 253);
            m_HeaderPanel.ThemedPanelGradientEndColor = Color.FromArgb(255, 255, 255);
            m_HeaderPanel.ThemedPanelSolidColor = Color.FromArgb(181, 196, 212);
            m_HeaderPanel.TopMarginSpace = 0;
            m_HeaderPanel.VerticalTextAlign = StringAlignment.Center;
            m_HeaderPanel.DoubleClick += HeaderPanelDoubleClick;
            //
            // m_ComboCameras
            //
            resources.ApplyResources(m_ComboCameras, StringLookup.GetString(51448));
            m_ComboCameras.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ComboCameras.FormattingEnabled = true;
            m_ComboCameras.Name = StringLookup.GetString(51448);
            m_ComboCameras.SelectedIndexChanged += ComboCamerasSelectedIndexChanged;
            //
            // m_ButtonExpandCollapse
            //
            resources.ApplyResources(m_ButtonExpandCollapse, StringLookup.GetString(51480));
            m_ButtonExpandCollapse.AppearanceStyle = ButtonAppearanceStyle.ImageOnly;
            m_ButtonExpandCollapse.BackColor = Color.Transparent;
            m_ButtonExpandCollapse.CanSelectButton = false;
            m_ButtonExpandCollapse.ColorInformation = expandButtonColors;
            m_ButtonExpandCollapse.DrawBackgroundInNormalState = false;
            m_ButtonExpandCollapse.FlatAppearance.BorderSize = 0;
            m_ButtonExpandCollapse.FlatAppearance.CheckedBackColor = Color.Transparent;
            m_ButtonExpandCollapse.FlatAppearance.MouseDownBackColor = Color.Transparent;
            m_ButtonExpandCollapse.FlatAppearance.MouseOverBackColor = Color.Transparent;
            m_ButtonExpandCollapse.ImageKey = ImageKeys.GetEmptyKey();
            m_ButtonExpandCollapse.ImageList = m_ImageListButtons;
            m_ButtonExpandCollapse.ImageTextSpacing = 2;
            m_ButtonExpandCollapse.IsButtonSelected = false;
            m_ButtonExpandCollapse.Name = StringLookup.GetString(51480);
            m_ButtonExpandCollapse.NormalImage = null;
            m_ButtonExpandCollapse.PaintingHandledByParent = false;
            m_ButtonExpandCollapse.Theme = default(ControlsTheme);
            m_ButtonExpandCollapse.UseVisualStyleBackColor = false;
            m_ButtonExpandCollapse.Click += ButtonExpandCollapseClick;
            //
            // m_ButtonClear
            //
            resources.ApplyResources(m_ButtonClear, StringLookup.GetString(27176));
            m_ButtonClear.AppearanceStyle = default(ButtonAppearanceStyle);
            m_ButtonClear.BackColor = SystemColors.Control;
            m_ButtonClear.CanSelectButton = false;
            m_ButtonClear.ColorInformation = clearButtonColors;
            m_ButtonClear.DrawBackgroundInNormalState = true;
            m_ButtonClear.FlatAppearance.CheckedBackColor = Color.FromArgb(0, 0, 0, 0);
            m_ButtonClear.FlatAppearance.MouseDownBackColor = Color.FromArgb(0, 0, 0);
            m_ButtonClear.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 0, 0, 0);
            m_ButtonClear.ImageKey = ImageKeys.GetEmptyKey();
            m_ButtonClear.ImageTextSpacing = 2;
            m_ButtonClear.IsButtonSelected = false;
            m_ButtonClear.Name = StringLookup.GetString(27176);
            m_ButtonClear.NormalImage = null;
            m_ButtonClear.PaintingHandledByParent = false;
            m_ButtonClear.Theme = default(ControlsTheme);
            m_ButtonClear.UseVisualStyleBackColor = true;
            m_ButtonClear.Click += ButtonClearClick;
            //
            // m_ButtonSave
            //
            resources.ApplyResources(m_ButtonSave, StringLookup.GetString(27158));
            m_ButtonSave.AppearanceStyle = default(ButtonAppearanceStyle);
            m_ButtonSave.BackColor = SystemColors.Control;
            m_ButtonSave.CanSelectButton = false;
            m_ButtonSave.ColorInformation = saveButtonColors;
            m_ButtonSave.DrawBackgroundInNormalState = false;
            m_ButtonSave.FlatAppearance.CheckedBackColor = Color.FromArgb(0, 0, 0, 0);
            m_ButtonSave.FlatAppearance.MouseDownBackColor = Color.FromArgb(0, 0, 0);
            m_ButtonSave.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 0, 0, 0);
            m_ButtonSave.ImageKey = ImageKeys.GetEmptyKey();
            m_ButtonSave.ImageTextSpacing = 2;
            m_ButtonSave.IsButtonSelected = false;
            m_ButtonSave.Name = StringLookup.GetString(27158);
            m_ButtonSave.NormalImage = null;
            m_ButtonSave.PaintingHandledByParent = false;
            m_ButtonSave.Theme = default(ControlsTheme);
            m_ButtonSave.UseVisualStyleBackColor = true;
            m_ButtonSave.Click += ButtonSaveClick;
            //
            // m_ContextMenuCamera
            //
            resources.ApplyResources(m_ContextMenuCamera, StringLookup.GetString(51512));
            m_ContextMenuCamera.Items.AddRange(new ToolStripItem[] { m_MenuItemCameraSettings, m_MenuItemCamera });
            m_ContextMenuCamera.Name = StringLookup.GetString(51512);
            m_ContextMenuCamera.ItemClicked += ContextMenuItemClicked;
            //
            // m_MenuItemCameraSettings
            //
            resources.ApplyResources(m_MenuItemCameraSettings, StringLookup.GetString(51538));
            m_MenuItemCameraSettings.MergeIndex = 0;
            m_MenuItemCameraSettings.Name = StringLookup.GetString(51538);
            //
            // m_MenuItemCamera
            //
            resources.ApplyResources(m_MenuItemCamera, StringLookup.GetString(51596));
            m_MenuItemCamera.MergeIndex = 1;
            m_MenuItemCamera.Name = StringLookup.GetString(51596);
            //
            // m_ListViewEntries
            //
            resources.ApplyResources(m_ListViewEntries, StringLookup.GetString(51658));
            m_ListViewEntries.BannerMessageColor = Color.Empty;
            m_ListViewEntries.BannerTextTopAlignment = default(BannerTextTopAlignment);
            m_ListViewEntries.BannerTextTopMargin = 0;
            m_ListViewEntries.Columns.AddRange(new[] { m_ColumnDate, m_ColumnTime, m_ColumnDescription });
            m_ListViewEntries.ColumnSortType = ColumnsSortType.SelectedColumns;
            m_ListViewEntries.FullRowSelect = true;
            m_ListViewEntries.MultiSelect = false;
            m_ListViewEntries.Name = StringLookup.GetString(51658);
            m_ListViewEntries.OwnerDraw = true;
            m_ListViewEntries.ShowItemToolTips = true;
            m_ListViewEntries.ShowTextAsLinks = true;
            m_ListViewEntries.SmallImageList = m_ImageListEntryTypes;
            m_ListViewEntries.SortableColumns = (List<int>)resources.GetObject(StringLookup.GetString(51684));
            m_ListViewEntries.UseCompatibleStateImageBehavior = false;
            m_ListViewEntries.View = View.Details;
            m_ListViewEntries.LinkTextClicked += ListViewLinkTextClicked;
            m_ListViewEntries.Scrolled += ListViewScrolled;
            m_ListViewEntries.Click += ListViewClick;
            m_ListViewEntries.MouseClick += ListViewMouseClick;
            //
            // m_ColumnDate, m_ColumnTime, m_ColumnDescription
            //
            resources.ApplyResources(m_ColumnDate, StringLookup.GetString(51080));
            resources.ApplyResources(m_ColumnTime, StringLookup.GetString(51104));
            resources.ApplyResources(m_ColumnDescription, StringLookup.GetString(51128));
            //
            // m_ImageListEntryTypes
            //
            m_ImageListEntryTypes.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.GetString(51742));
            m_ImageListEntryTypes.TransparentColor = Color.Transparent;
            m_ImageListEntryTypes.Images.SetKeyName(0, StringLookup.GetString(51814));
            m_ImageListEntryTypes.Images.SetKeyName(1, StringLookup.GetString(51840));
            m_ImageListEntryTypes.Images.SetKeyName(2, StringLookup.GetString(51872));
            //
            // m_ScrollTimer
            //
            m_ScrollTimer.Interval = 120000;
            m_ScrollTimer.Tick += ScrollTimerTick;
            //
            // EventLogPanel
            //
            resources.ApplyResources(this, StringLookup.GetString(1658));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_ListViewEntries);
            Controls.Add(m_HeaderPanel);
            Name = StringLookup.GetString(51904);
            SizeChanged += PanelSizeChanged;
            m_HeaderPanel.ResumeLayout(false);
            m_HeaderPanel.PerformLayout();
            m_ContextMenuCamera.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Returns a new instance on each call, so the three buttons each get their own colour
        /// object rather than sharing one.
        /// </summary>
        private static ColorInformation CreateButtonColorInformation()
        {
            return new ColorInformation
            {
                DisabledBorderColor = Color.FromArgb(146, 160, 177),
                DisabledGlyphColor = Color.FromArgb(159, 178, 199),
                DisabledGradientBeginColor = Color.FromArgb(213, 227, 244),
                DisabledGradientEndColor = Color.FromArgb(213, 227, 244),
                DisabledHighlightBorderColor = Color.FromArgb(0, 255, 255, 255),
                HighlightBorderColorOnFocus = Color.FromArgb(72, 216, 251),
                MouseDownBorderColor = Color.FromArgb(180, 142, 54),
                MouseDownGlowBeginColor = Color.FromArgb(5, 255, 255, 255),
                MouseDownGlowEndColor = Color.Empty,
                MouseDownGlowMiddleColor = Color.Empty,
                MouseDownGradientBeginColor = Color.FromArgb(251, 210, 125),
                MouseDownGradientEndColor = Color.FromArgb(253, 226, 134),
                MouseDownGradientMiddleColor = Color.FromArgb(253, 226, 134),
                MouseDownGradientStopEnd = 1f,
                MouseDownGradientStopMiddle = 0.2f,
                MouseDownGradientStopStart = 0f,
                MouseDownHighlightBorderColor = Color.FromArgb(150, 245, 199, 104),
                MouseOverBorderColor = Color.FromArgb(241, 202, 88),
                MouseOverGlowBeginColor = Color.FromArgb(0, 255, 255, 255),
                MouseOverGlowEndColor = Color.FromArgb(255, 255, 217),
                MouseOverGlowMiddleColor = Color.FromArgb(255, 255, 217),
                MouseOverGradientBeginColor = Color.FromArgb(253, 237, 220),
                MouseOverGradientEndColor = Color.FromArgb(253, 226, 134),
                MouseOverGradientMiddleColor = Color.FromArgb(253, 226, 134),
                MouseOverGradientStopEnd = 1f,
                MouseOverGradientStopMiddle = 0.2f,
                MouseOverGradientStopStart = 0f,
                MouseOverHighlightBorderColor = Color.FromArgb(255, 249, 230),
                NormalBorderColor = Color.FromArgb(127, 141, 158),
                NormalGlowBeginColor = Color.Empty,
                NormalGlowEndColor = Color.Empty,
                NormalGlowMiddleColor = Color.Empty,
                NormalGlyphColor = Color.FromArgb(30, 57, 91),
                NormalGradientBeginColor = Color.FromArgb(216, 228, 242),
                NormalGradientEndColor = Color.FromArgb(152, 174, 197),
                NormalGradientMiddleColor = Color.Empty,
                NormalGradientStopEnd = 0.5f,
                NormalGradientStopMiddle = 0.5f,
                NormalGradientStopStart = 0.5f,
                NormalHighlightBorderColor = Color.FromArgb(5, 255, 255, 255),
                SelectedBorderColor = Color.FromArgb(180, 142, 54),
                SelectedGlowBeginColor = Color.FromArgb(0, 255, 255, 255),
                SelectedGlowEndColor = Color.FromArgb(255, 244, 128),
                SelectedGlowMiddleColor = Color.FromArgb(255, 244, 128),
                SelectedGradientBeginColor = Color.FromArgb(252, 200, 95),
                SelectedGradientEndColor = Color.FromArgb(254, 216, 108),
                SelectedGradientMiddleColor = Color.FromArgb(254, 216, 108),
                SelectedGradientStopEnd = 1f,
                SelectedGradientStopMiddle = 0.2f,
                SelectedGradientStopStart = 0f,
                SelectedHighlightBorderColor = Color.Transparent,
                SelectedMouseDownBorderColor = Color.FromArgb(180, 142, 54),
                SelectedMouseDownGlowBeginColor = Color.FromArgb(0, 255, 255, 255),
                SelectedMouseDownGlowEndColor = Color.FromArgb(0, 255, 255, 217),
                SelectedMouseDownGlowMiddleColor = Color.FromArgb(0, 255, 255, 217),
                SelectedMouseDownGradientBeginColor = Color.FromArgb(252, 200, 95),
                SelectedMouseDownGradientEndColor = Color.FromArgb(254, 216, 108),
                SelectedMouseDownGradientMiddleColor = Color.FromArgb(254, 216, 108),
                SelectedMouseDownGradientStopEnd = 1f,
                SelectedMouseDownGradientStopMiddle = 0.2f,
                SelectedMouseDownGradientStopStart = 0f,
                SelectedMouseDownHighlightBorderColor = Color.FromArgb(150, 245, 199, 104),
                SelectedMouseOverBorderColor = Color.FromArgb(180, 142, 54),
                SelectedMouseOverGlowBeginColor = Color.FromArgb(0, 255, 255, 255),
                SelectedMouseOverGlowEndColor = Color.FromArgb(255, 255, 217),
                SelectedMouseOverGlowMiddleColor = Color.FromArgb(255, 255, 217),
                SelectedMouseOverGradientBeginColor = Color.FromArgb(253, 237, 220),
                SelectedMouseOverGradientEndColor = Color.FromArgb(253, 226, 134),
                SelectedMouseOverGradientMiddleColor = Color.FromArgb(253, 226, 134),
                SelectedMouseOverGradientStopEnd = 1f,
                SelectedMouseOverGradientStopMiddle = 0.2f,
                SelectedMouseOverGradientStopStart = 0f,
                SelectedMouseOverHighlightBorderColor = Color.FromArgb(150, 245, 199, 104)
            };
        }

        #endregion

        #region Nested types

        /// <summary>
        /// An entry of the cameras combo box.
        /// </summary>
        private sealed class CameraFilterItem : IComparable<CameraFilterItem>
        {
            /// <summary>
            /// Id -1 is reserved for the all-cameras item; every other id comes from camera
            /// settings.
            /// </summary>
            public CameraFilterItem(int cameraId, string name)
            {
                CameraId = cameraId;
                Name = name;
            }

            public int CameraId { get; private set; }

            private string Name { get; set; }

            /// <summary>
            /// Orders items by name with a case-insensitive ordinal comparison and ignores ids, so
            /// two cameras with the same name compare as equal; comparing with null throws.
            /// </summary>
            public int CompareTo(CameraFilterItem other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException(StringLookup.GetString(51936));
                }

                return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// The combo displays this text, and FindString and IsAllCamerasSelected both match
            /// against it.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        #endregion
    }
}
