/*
 * Arranges child windows in pages of a grid whose column and row counts come from two tables
 * indexed by the layout value. A private ordered list decides each window's page and cell. Page
 * changes, swaps and grid changes update state and call PerformLayout; OnLayout then places every
 * window and shows only those on the current page. A drag starts in the child mouse handlers,
 * carries the window in drag data keyed by the Control type name, and ends in a swap or a static
 * drop-outside event. Every constructed panel joins a static list so one switch restarts all
 * cycling timers.
 */
namespace PreviewLayoutManager
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Lays camera windows out in the grid a <see cref="PreviewLayout"/> names, one page of the
    /// grid's size at a time. Pages turn with the arrow buttons, Page Up/Down, the mouse wheel or
    /// the cycling timer; a window dragged onto another swaps places with it.
    /// </summary>
    public class ControlLayoutPanel : Panel
    {
        /// <summary>
        /// Columns and Rows are read at the same index, the layout value cast to int; index 6, for
        /// example, gives 4 columns by 2 rows, so 8 windows a page.
        /// </summary>
        private static readonly int[] Columns = { 1, 2, 3, 2, 3, 2, 4, 3, 5, 4, 7, 4, 5, 6, 8 };

        private static readonly int[] Rows = { 1, 1, 1, 2, 2, 3, 2, 3, 2, 3, 2, 4, 4, 4, 4 };

        /// <summary>
        /// Each panel adds itself in its constructor and removes itself in Dispose;
        /// RestartCyclingCameras walks this list.
        /// </summary>
        private static readonly List<ControlLayoutPanel> Panels = new List<ControlLayoutPanel>();

        private static bool enableCameraCycle;

        /// <summary>
        /// The order that decides paging: window i sits on page i / capacity in cell i % capacity.
        /// It holds only added windows, while the child Controls collection also holds the three
        /// buttons.
        /// </summary>
        private readonly List<Control> controls = new List<Control>();

        /// <summary>
        /// Starts disabled; only RestartCyclingCameras turns it on.
        /// </summary>
        private readonly Timer cycleTimer = new Timer { Interval = 5000 };

        private readonly Button previousButton;

        private readonly Button nextButton;

        private readonly Button closeFullScreenButton;

        private PreviewLayout previewLayout;

        private PlmMode plmMode;

        /// <summary>
        /// Zero-based; it can pass the last page until OnLayout pulls it back.
        /// </summary>
        private int currentPage;

        private int detachedLayoutCount;

        /// <summary>
        /// The window pressed with the left button, kept until the pointer moves far enough to
        /// start a drag; cleared when the drag starts or another form takes focus.
        /// </summary>
        private Control dragSource;

        private Point dragStart;

        private Color normalModeFill = Color.Black;

        private Color fullScreenModeFill = Color.Black;

        public ControlLayoutPanel()
        {
            DoubleBuffered = true;
            // Clicks turn pages; hovering is passed on through this panel's own events, with the
            // panel as sender.
            previousButton = AddButton("<", (s, e) => NavigateToPreviousPage(), (s, e) => BtnPreviousPageMouseEnter?.Invoke(this, e), (s, e) => BtnPreviousPageMouseLeave?.Invoke(this, e));
            nextButton = AddButton(">", (s, e) => NavigateToNextPage(), (s, e) => BtnNextPageMouseEnter?.Invoke(this, e), (s, e) => BtnNextPageMouseLeave?.Invoke(this, e));
            closeFullScreenButton = AddButton("X", (s, e) => CloseFullScreenClicked?.Invoke(this, e), (s, e) => FullScreenFromAllControlsMouseEnter?.Invoke(this, e), (s, e) => FullScreenFormAllControlsMouseLeave?.Invoke(this, e));
            // With one page the tick yields page 0 again, which ShowPage ignores; cycled true
            // marks the change as timer-driven for CurrentPageChanged handlers.
            cycleTimer.Tick += (s, e) => ShowPage((currentPage + 1) % PageCount, true, ArrowDirection.Right, true);
            Panels.Add(this);
        }

        /// <summary>Raised on every panel when a dragged window is released where no panel took it.</summary>
        public static event EventHandler<ControlDroppedOutsideEventArgs> ControlDroppedOutside;

        public event EventHandler<ControlSwappedEventArgs> ControlSwapped;

        public event EventHandler<LayoutChangeEventArgs> LayoutChanged;

        public event EventHandler<CurrentPageChangedEventArgs> CurrentPageChanged;

        public event EventHandler DetachedLayoutCountChanged;

        public event EventHandler BtnNextPageMouseEnter;

        public event EventHandler BtnNextPageMouseLeave;

        public event EventHandler BtnPreviousPageMouseEnter;

        public event EventHandler BtnPreviousPageMouseLeave;

        public event EventHandler FullScreenFromAllControlsMouseEnter;

        public event EventHandler FullScreenFormAllControlsMouseLeave;

        public event EventHandler CloseFullScreenClicked;

        /// <summary>Whether every panel turns its pages on its timer.</summary>
        public static bool EnableCameraCycle
        {
            get
            {
                return enableCameraCycle;
            }

            set
            {
                enableCameraCycle = value;
                RestartCyclingCameras();
            }
        }

        public PreviewLayout PreviewLayout
        {
            get
            {
                return previewLayout;
            }

            set
            {
                // FirstControlInView is read before the grid changes, so it uses the old capacity:
                // on page 2 of a 2x2 grid it is window 8, and switching to a 3x3 grid shows page
                // 0, which holds window 8. If that window is not a CameraWindow, the page is only
                // clamped.
                SetPreviewLayout(value, FirstControlInView as CameraWindow.CameraWindow);
                // Raised on every assignment, even of the same layout.
                LayoutChanged?.Invoke(this, new LayoutChangeEventArgs(value));
            }
        }

        public PlmMode PlmMode
        {
            get
            {
                return plmMode;
            }

            set
            {
                // The fill setters re-run this to re-apply the colour; the close button shows only
                // in the full-screen modes.
                plmMode = value;
                closeFullScreenButton.Visible = IsFullScreen;
                BackColor = IsFullScreen ? fullScreenModeFill : normalModeFill;
                PerformLayout();
            }
        }

        /// <summary>How many windows one page of the current grid holds.</summary>
        public int CurrentLayoutCapacity => GetMaxControlCount(previewLayout);

        /// <summary>How many windows show a camera (the others are empty slots).</summary>
        public int CameraCount => controls.OfType<CameraWindow.CameraWindow>().Count(w => w.Camera != null);

        /// <summary>
        /// A copy, so callers cannot reorder the panel's list.
        /// </summary>
        public IEnumerable<Control> ControlList => controls.ToArray();

        /// <summary>
        /// The first cell of the current page, index currentPage * capacity, or null when that page
        /// holds no window, as when none were added.
        /// </summary>
        public Control FirstControlInView => currentPage * CurrentLayoutCapacity < controls.Count ? controls[currentPage * CurrentLayoutCapacity] : null;

        /// <summary>The page shown, counted from 1.</summary>
        public int CurrentPageNumber
        {
            get { return currentPage + 1; }
            // Clamps only below and raises no CurrentPageChanged; a number past the last page
            // takes effect at the next layout, where OnLayout pulls it back.
            set { currentPage = Math.Max(0, value - 1); }
        }

        /// <summary>The cycling interval in milliseconds.</summary>
        public int CycleCameraTimeSpan
        {
            // Windows Forms timers reject intervals below 1, so 0 or negative values become 1 ms.
            set { cycleTimer.Interval = Math.Max(1, value); }
        }

        /// <summary>Hides the page buttons (paging by keys, wheel and timer still works).</summary>
        public bool DisableNavigation { get; set; }

        /// <summary>Borders between the cells; the panel draws none.</summary>
        public TableLayoutPanelCellBorderStyle CellBorderStyle { get; set; }

        public Color FullScreenModeFill
        {
            // Assigning PlmMode its own value re-applies BackColor and lays the panel out again.
            set { fullScreenModeFill = value; PlmMode = plmMode; }
        }

        public Color NormalModeFill
        {
            set { normalModeFill = value; PlmMode = plmMode; }
        }

        public int PreviewLayoutCapacity { get; set; }

        public bool SkipPaintingOfAllCameraWindows
        {
            set
            {
                // Only windows present now change; windows added later keep their own setting.
                foreach (var window in controls.OfType<CameraWindow.CameraWindow>())
                {
                    window.SkipPainting = value;
                }
            }
        }

        /// <summary>
        /// Ceiling division with at least one page: 10 windows in 4-cell pages give (10 + 3) / 4 =
        /// 3 pages, and no windows still give 1.
        /// </summary>
        internal int PageCount => Math.Max(1, (controls.Count + CurrentLayoutCapacity - 1) / CurrentLayoutCapacity);

        private bool IsFullScreen => plmMode == PlmMode.ToFullScreen || plmMode == PlmMode.ToMultiMonitor || plmMode == PlmMode.VerticalMode;

        /// <summary>Columns times rows of a grid.</summary>
        public static int GetMaxControlCount(PreviewLayout layout)
        {
            return Columns[(int)layout] * Rows[(int)layout];
        }

        /// <summary>
        /// The window next to <paramref name="from"/> on its page in the given direction, or null
        /// at the page's edge.
        /// </summary>
        public static Control GetNextControl(Control from, ArrowDirection direction)
        {
            // Null when from is null, not parented by a layout panel, or not in its ordered list,
            // as with a page button.
            var panel = from?.Parent as ControlLayoutPanel;
            int index = panel?.controls.IndexOf(from) ?? -1;
            if (index < 0)
            {
                return null;
            }

            int columns = Columns[(int)panel.previewLayout];
            int capacity = panel.CurrentLayoutCapacity;
            // Neighbours are found within the page only. In a 3x2 grid, index 10 is slot 4 (column
            // 1, row 1): Left gives 9, Right 11, Up 7, and Down is null because slot 7 would pass
            // the 6-cell page.
            int slot = index % capacity;
            int target;
            switch (direction)
            {
                case ArrowDirection.Left:
                    target = slot % columns == 0 ? -1 : index - 1;
                    break;
                case ArrowDirection.Right:
                    target = slot % columns == columns - 1 ? -1 : index + 1;
                    break;
                case ArrowDirection.Up:
                    target = slot < columns ? -1 : index - columns;
                    break;
                default:
                    target = slot + columns >= capacity ? -1 : index + columns;
                    break;
            }

            // A neighbour cell with no window, such as past the last window on the final page,
            // also gives null.
            return target >= 0 && target < panel.controls.Count ? panel.controls[target] : null;
        }

        /// <summary>Restarts the cycling timer of every panel, so the next turn is a full interval away.</summary>
        public static void RestartCyclingCameras()
        {
            foreach (var panel in Panels)
            {
                // Stopping first resets the countdown, so re-enabling waits a whole interval.
                panel.cycleTimer.Stop();
                panel.cycleTimer.Enabled = enableCameraCycle;
            }
        }

        public void AddRange(IEnumerable<Control> newControls)
        {
            foreach (var control in newControls)
            {
                // Dock stays None because OnLayout sets Bounds directly.
                control.Dock = DockStyle.None;
                control.MouseDown += OnChildMouseDown;
                control.MouseMove += OnChildMouseMove;
                // The wheel over a window pages the panel just as the wheel over the panel does.
                control.MouseWheel += (s, e) => OnMouseWheel(e);
                control.DragOver += OnChildDragOver;
                control.DragDrop += OnChildDragDrop;
                // New windows go to the end of the order, so onto the last page; one layout runs
                // after the whole batch.
                controls.Add(control);
                Controls.Add(control);
            }

            PerformLayout();
        }

        /// <summary>Swaps two windows by index without raising <see cref="ControlSwapped"/>.</summary>
        public void SwapControls(int firstIndex, int secondIndex)
        {
            // Out-of-range indexes are ignored. Only the order list changes; layout then moves the
            // two windows into each other's cells.
            if (firstIndex < 0 || secondIndex < 0 || firstIndex >= controls.Count || secondIndex >= controls.Count)
            {
                return;
            }

            var first = controls[firstIndex];
            controls[firstIndex] = controls[secondIndex];
            controls[secondIndex] = first;
            PerformLayout();
        }

        public void MoveControlToLastIndex(Control control)
        {
            if (controls.Remove(control))
            {
                controls.Add(control);
                PerformLayout();
            }
        }

        public void SetPreviewLayout(PreviewLayout layout, CameraWindow.CameraWindow selectedWindow)
        {
            previewLayout = layout;
            int index = controls.IndexOf(selectedWindow);
            // With the window found, its page under the new capacity is shown; otherwise the
            // current page is clamped to the new page count, 0 when there are no windows. No event
            // is raised here.
            currentPage = index >= 0 ? index / CurrentLayoutCapacity : Math.Min(currentPage, PageCount - 1);
            PerformLayout();
        }

        public void ShowPageContainingControl(Control control, ArrowDirection direction)
        {
            int index = controls.IndexOf(control);
            if (index >= 0)
            {
                // Raises CurrentPageChanged whenever the page differs, with the caller's
                // direction.
                ShowPage(index / CurrentLayoutCapacity, false, direction, true);
            }
        }

        /// <summary>Shows the page holding the window; <paramref name="raiseEvent"/> says whether to raise <see cref="CurrentPageChanged"/>.</summary>
        public void ShowPageContainingControl(Control control, bool raiseEvent)
        {
            int index = controls.IndexOf(control);
            if (index >= 0)
            {
                int page = index / CurrentLayoutCapacity;
                // Left for an earlier page, Right otherwise.
                ShowPage(page, false, page < currentPage ? ArrowDirection.Left : ArrowDirection.Right, raiseEvent);
            }
        }

        public void NavigateToNextPage()
        {
            // Wraps from the last page to the first; with a single page the result is the current
            // page, so nothing happens.
            ShowPage((currentPage + 1) % PageCount, false, ArrowDirection.Right, true);
        }

        public void NavigateToPreviousPage()
        {
            // Adding PageCount keeps the operand non-negative: page 0 of 3 gives (0 + 2) % 3 = 2,
            // the last page.
            ShowPage((currentPage + PageCount - 1) % PageCount, false, ArrowDirection.Left, true);
        }

        public CameraWindow.CameraWindow GetLastCameraWindowOnCurrentPage()
        {
            // Last filled cell of the page: 10 windows, capacity 4, page 2 give min(10, 12) - 1 =
            // 9; null with no windows or when that window is not a CameraWindow.
            int last = Math.Min(controls.Count, (currentPage + 1) * CurrentLayoutCapacity) - 1;
            return last >= 0 ? controls[last] as CameraWindow.CameraWindow : null;
        }

        /// <summary>Whether some pages are shown in forms of their own.</summary>
        public bool IsLayoutDetached()
        {
            return detachedLayoutCount > 0;
        }

        /// <summary>Brings every page shown elsewhere back into the panel.</summary>
        public void AttachAllLayouts()
        {
            if (detachedLayoutCount == 0)
            {
                return;
            }

            // The event is raised only when the count was not already zero.
            detachedLayoutCount = 0;
            DetachedLayoutCountChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A drag begun before another form took the focus is dropped.</summary>
        public void OnFocusShiftedToAnotherForm()
        {
            dragSource = null;
        }

        public bool IsMousePointInsideFullScreenRegion()
        {
            // False outside the full-screen modes; the client area is converted to screen
            // coordinates to match the pointer position.
            return IsFullScreen && RectangleToScreen(ClientRectangle).Contains(MousePosition);
        }

        public void DrawLastFrameOfAllCamerasWindows()
        {
            foreach (var window in controls.OfType<CameraWindow.CameraWindow>())
            {
                window.Refresh();
            }
        }

        /// <summary>Lays the panel out again for texts of the current language.</summary>
        public void UpdateLanguage()
        {
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (closeFullScreenButton == null)
            {
                // The buttons are still being added by the constructor.
                return;
            }

            if (controls.Count > 0)
            {
                // Pulls the page back when windows or capacity shrank or CurrentPageNumber was set
                // past the end; with no windows the page is left as is.
                currentPage = Math.Min(currentPage, PageCount - 1);
            }

            Rectangle area = DisplayRectangle;
            int columns = Columns[(int)previewLayout];
            int rows = Rows[(int)previewLayout];
            int capacity = columns * rows;
            for (int i = 0; i < controls.Count; i++)
            {
                // Every page reuses the same cells. Multiplying before dividing spreads the
                // rounding: width 1000 in 3 columns puts cell 1 at 333 and cell 2 at 666, each 333
                // wide.
                int slot = i % capacity;
                controls[i].Bounds = new Rectangle(
                    area.X + (slot % columns * area.Width / columns),
                    area.Y + (slot / columns * area.Height / rows),
                    area.Width / columns,
                    area.Height / rows);
                // Windows on other pages keep their bounds but are hidden.
                controls[i].Visible = i / capacity == currentPage;
            }

            // Page buttons show only with more than one page and navigation enabled; PlmMode alone
            // sets the close button's visibility.
            bool paging = PageCount > 1 && !DisableNavigation;
            previousButton.Visible = nextButton.Visible = paging;
            previousButton.Location = new Point(area.Left, area.Top + ((area.Height - previousButton.Height) / 2));
            nextButton.Location = new Point(area.Right - nextButton.Width, previousButton.Top);
            closeFullScreenButton.Location = new Point(area.Right - closeFullScreenButton.Width, area.Top);
            // Raised on each layout so the buttons stay above the windows they overlap.
            previousButton.BringToFront();
            nextButton.BringToFront();
            closeFullScreenButton.BringToFront();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Returning true marks the key handled while focus is inside the panel.
                case Keys.PageDown:
                    NavigateToNextPage();
                    return true;
                case Keys.PageUp:
                    NavigateToPreviousPage();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // A negative delta, the wheel rolled toward the user, moves forward; a positive one
            // moves back; zero does nothing.
            if (e.Delta < 0)
            {
                NavigateToNextPage();
            }
            else if (e.Delta > 0)
            {
                NavigateToPreviousPage();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Leaving the static list keeps RestartCyclingCameras off the disposed timer.
                Panels.Remove(this);
                cycleTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>Swaps a dragged window with the one it was dropped on.</summary>
        internal void SwapByDrag(Control source, Control target)
        {
            SwapControls(controls.IndexOf(source), controls.IndexOf(target));
            // Raised with the original source and target after they have exchanged cells.
            ControlSwapped?.Invoke(this, new ControlSwappedEventArgs(source, target));
        }

        private void ShowPage(int page, bool cycled, ArrowDirection direction, bool raiseEvent)
        {
            // A request for the shown page does no layout and raises no event. The page is not
            // range-checked; callers pass wrapped or index-derived values.
            if (page == currentPage)
            {
                return;
            }

            currentPage = page;
            PerformLayout();
            if (raiseEvent)
            {
                CurrentPageChanged?.Invoke(this, new CurrentPageChangedEventArgs(cycled, direction));
            }
        }

        private Button AddButton(string text, EventHandler click, EventHandler enter, EventHandler leave)
        {
            // Hidden until OnLayout or PlmMode shows it; TabStop false keeps keyboard focus off
            // the buttons.
            var button = new Button { Text = text, Size = new Size(24, 40), Visible = false, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(64, 64, 64), TabStop = false };
            button.Click += click;
            button.MouseEnter += enter;
            button.MouseLeave += leave;
            Controls.Add(button);
            return button;
        }

        private void OnChildMouseDown(object sender, MouseEventArgs e)
        {
            // Any other button cancels a pending drag; the press point is in the child's
            // coordinates, like the move events compared with it.
            dragSource = e.Button == MouseButtons.Left ? (Control)sender : null;
            dragStart = e.Location;
        }

        private void OnChildMouseMove(object sender, MouseEventArgs e)
        {
            var source = dragSource;
            // A drag starts only from the pressed window, with the left button still down,
            // AllowDrop set, and a move beyond the system drag size on either axis.
            if (source != sender || e.Button != MouseButtons.Left || !source.AllowDrop ||
                (Math.Abs(e.X - dragStart.X) < SystemInformation.DragSize.Width && Math.Abs(e.Y - dragStart.Y) < SystemInformation.DragSize.Height))
            {
                return;
            }

            // Cleared before DoDragDrop, which blocks until the drop ends, so the same press
            // cannot start a second drag.
            dragSource = null;
            // None means no window accepted the drop, and the static event then goes out with this
            // panel as sender.
            if (source.DoDragDrop(new DataObject(typeof(Control).FullName, source), DragDropEffects.Move) == DragDropEffects.None)
            {
                ControlDroppedOutside?.Invoke(this, new ControlDroppedOutsideEventArgs(source));
            }
        }

        private void OnChildDragOver(object sender, DragEventArgs e)
        {
            var source = e.Data.GetData(typeof(Control).FullName) as Control;
            // Only windows of this same panel are accepted, so a drag into another panel ends as a
            // drop outside; the target must allow drops and differ from the source.
            e.Effect = source != null && source != sender && controls.Contains(source) && ((Control)sender).AllowDrop ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void OnChildDragDrop(object sender, DragEventArgs e)
        {
            var source = e.Data.GetData(typeof(Control).FullName) as Control;
            // The source is checked again because the drop data may come from any drag.
            if (source != null && source != sender && controls.Contains(source))
            {
                SwapByDrag(source, (Control)sender);
            }
        }
    }
}
