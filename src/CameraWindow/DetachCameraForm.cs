/*
 * A form that shows a camera window's camera outside the grid, repainting every 200 ms from the
 * window's current camera and PreviewMode. The constructor links the window to the form and, when
 * given a saved state, restores the form's place. FormState is then updated after moves and
 * resizes and again on closing. A double-click raises an edit request and the Delete key raises a
 * remove request.
 */
namespace CameraWindow
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Cameras;

    /// <summary>
    /// A camera shown in a form of its own, outside the preview grid. Closing the form puts the
    /// camera back in its window; the form's place is kept in <see cref="FormState"/>.
    /// </summary>
    public class DetachCameraForm : DetachableCameraWindow
    {
        private readonly CameraWindow cameraWindow;

        private readonly Timer refreshTimer = new Timer { Interval = 200 };

        public DetachCameraForm(DetachedCameraEventArgs args)
            : this(args, null)
        {
        }

        public DetachCameraForm(DetachedCameraEventArgs args, DetachCameraFormState state)
        {
            cameraWindow = args.CameraWindow;
            // Set here so the camera window can reach its form; AttachCamera clears it again.
            cameraWindow.DetachedCameraWindow = this;
            DoubleBuffered = true;
            ShowInTaskbar = false;
            // The default size; a saved state's Bounds below replaces it.
            ClientSize = new Size(320, 240);
            if (state != null)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = state.Bounds;
                WindowState = state.WindowState;
            }

            // The snapshot is taken after any restore, so it starts equal to the restored place.
            FormState = new DetachCameraFormState { Bounds = Bounds, WindowState = WindowState };
            OnCameraSettingsUpdated();
            refreshTimer.Tick += (s, e) => Invalidate();
            refreshTimer.Start();
        }

        public event EventHandler EditCameraRequested;

        public event EventHandler RemoveCameraRequested;

        /// <summary>
        /// Read through the window on each call, so a camera swapped in the window shows here too,
        /// and a null camera draws only the fill.
        /// </summary>
        public override ICamera Camera => cameraWindow.Camera;

        /// <summary>Where the form stands now.</summary>
        public DetachCameraFormState FormState { get; }

        /// <summary>Centres the form's title bar under the mouse pointer.</summary>
        public void MoveToCursorPosition()
        {
            // Example: with a width of 336 and the pointer at (500, 300), the form moves to (332,
            // 290), with the pointer 10 pixels into its top.
            Location = new Point(Cursor.Position.X - (Width / 2), Cursor.Position.Y - 10);
        }

        public void OnCameraSettingsUpdated()
        {
            // A null camera gives an empty title.
            Text = Camera?.Settings.DisplayName;
            Invalidate();
        }

        /// <summary>Takes the camera window's rebuilt menu.</summary>
        public void OnContexeMenuReInitialized(ContextMenuStrip menu)
        {
            ContextMenuStrip = menu;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(CameraWindowColors.FillColorInPreviewState);
            if (Camera != null)
            {
                CameraWindow.DrawFrame(e.Graphics, Camera.PreviewFrame, ClientRectangle, cameraWindow.PreviewMode);
            }

            base.OnPaint(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            EditCameraRequested?.Invoke(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete)
            {
                RemoveCameraRequested?.Invoke(this, e);
            }
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // ResizeEnd also follows a finished move, so position changes are kept too.
            FormState.Bounds = Bounds;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When the form is maximised or minimised, RestoreBounds holds its normal bounds, so
            // it reopens at that size with the saved window state applied on top.
            FormState.Bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            FormState.WindowState = WindowState;
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
