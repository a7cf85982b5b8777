namespace ThumbnailStripControl
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Cameras;
    using DSUtilities.Localization;

    /// <summary>
    /// A small picture of one camera's latest frame with its name, for the thumbnail strip.
    /// </summary>
    public class CameraThumbnail : Control
    {
        private readonly Timer refreshTimer = new Timer { Interval = 1000 };

        private ICamera camera;

        private bool isDisabled;

        private bool isDetached;

        public CameraThumbnail()
        {
            DoubleBuffered = true;
            Size = new Size(96, 72);
            refreshTimer.Tick += (s, e) => Invalidate();
        }

        public ICamera Camera
        {
            set
            {
                camera = value;
                refreshTimer.Enabled = value != null;
                Invalidate();
            }
        }

        public bool IsDisabled
        {
            set
            {
                isDisabled = value;
                Invalidate();
            }
        }

        public ILanguageManager LanguageManager { get; set; }

        /// <summary>Whether the strip draws this thumbnail as the selected one.</summary>
        internal bool IsSelected { get; set; }

        public void OnCameraDetached()
        {
            isDetached = true;
            Invalidate();
        }

        public void OnCameraAttached()
        {
            isDetached = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            var area = new Rectangle(2, 2, Width - 4, Height - Font.Height - 6);
            if (camera != null && !isDisabled && !isDetached)
            {
                var frame = camera.PreviewFrame;
                if (frame != null)
                {
                    e.Graphics.DrawImage(frame, area);
                }
            }

            string name = camera?.Settings.DisplayName + (isDisabled ? " (disabled)" : isDetached ? " (detached)" : string.Empty);
            TextRenderer.DrawText(e.Graphics, name, Font, new Rectangle(0, Height - Font.Height - 4, Width, Font.Height + 4), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            if (IsSelected)
            {
                using (var pen = new Pen(SystemColors.Highlight, 2))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
                }
            }

            base.OnPaint(e);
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
