namespace ThumbnailStripControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Themes;

    /// <summary>
    /// A row of camera thumbnails in the cameras' order. A click selects one; dragging one onto
    /// another swaps them. A bar marks the thumbnails whose cameras the preview shows.
    /// </summary>
    public class CameraThumbnailStrip : Control
    {
        private const int IndicatorHeight = 4;

        private readonly List<CameraThumbnail> thumbnails = new List<CameraThumbnail>();

        private CameraThumbnail dragSource;

        private Point dragStart;

        private int controlInViewCount;

        public CameraThumbnailStrip()
        {
            DoubleBuffered = true;
        }

        public event EventHandler<ThumbnailSelectionChangedEventArgs> ThumbnailSelectionChanged;

        public event EventHandler<ThumbnailsSwappedEventArgs> ThumbnailsSwapped;

        public int ThumbnailsCount => thumbnails.Count;

        /// <summary>How many thumbnails the preview shows at once; 0 hides the bar.</summary>
        public int ControlInViewCount
        {
            set
            {
                controlInViewCount = value;
                Invalidate();
            }
        }

        public int ControlInViewIndicatorStartIndex { get; set; }

        public Color ControlInViewIndicatorColor { get; set; } = Color.Orange;

        public CameraThumbnail GetControl(int index)
        {
            return index >= 0 && index < thumbnails.Count ? thumbnails[index] : null;
        }

        public void AddThumbnail(CameraThumbnail thumbnail)
        {
            thumbnails.Add(thumbnail);
            thumbnail.AllowDrop = true;
            thumbnail.MouseDown += OnThumbnailMouseDown;
            thumbnail.MouseMove += OnThumbnailMouseMove;
            thumbnail.DragOver += (s, e) => e.Effect = e.Data.GetData(typeof(CameraThumbnail)) != null && e.Data.GetData(typeof(CameraThumbnail)) != s ? DragDropEffects.Move : DragDropEffects.None;
            thumbnail.DragDrop += OnThumbnailDragDrop;
            Controls.Add(thumbnail);
            PerformLayout();
        }

        public void RemoveThumbnail(CameraThumbnail thumbnail)
        {
            thumbnails.Remove(thumbnail);
            Controls.Remove(thumbnail);
            thumbnail.Dispose();
            PerformLayout();
        }

        /// <summary>Selects a thumbnail without raising <see cref="ThumbnailSelectionChanged"/> and moves the bar to its page.</summary>
        public void SelectControl(int index)
        {
            for (int i = 0; i < thumbnails.Count; i++)
            {
                thumbnails[i].IsSelected = i == index;
                thumbnails[i].Invalidate();
            }

            if (controlInViewCount > 0 && index >= 0)
            {
                ControlInViewIndicatorStartIndex = index / controlInViewCount * controlInViewCount;
            }

            Invalidate();
        }

        /// <summary>Swaps two thumbnails without raising <see cref="ThumbnailsSwapped"/>.</summary>
        public void SwapThumbnails(int index1, int index2)
        {
            if (GetControl(index1) == null || GetControl(index2) == null)
            {
                return;
            }

            var first = thumbnails[index1];
            thumbnails[index1] = thumbnails[index2];
            thumbnails[index2] = first;
            PerformLayout();
        }

        public void SetTheme(ControlsTheme theme)
        {
            BackColor = theme == ControlsTheme.Desktop ? Color.FromArgb(207, 221, 238) : SystemColors.Control;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int height = Math.Max(1, Height - IndicatorHeight - 4);
            int width = height * 4 / 3;
            for (int i = 0; i < thumbnails.Count; i++)
            {
                thumbnails[i].Bounds = new Rectangle(2 + (i * (width + 4)), 2, width, height);
            }

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var first = GetControl(ControlInViewIndicatorStartIndex);
            var last = GetControl(Math.Min(ControlInViewIndicatorStartIndex + controlInViewCount, thumbnails.Count) - 1);
            if (controlInViewCount > 0 && first != null && last != null)
            {
                using (var brush = new SolidBrush(ControlInViewIndicatorColor))
                {
                    e.Graphics.FillRectangle(brush, first.Left, Height - IndicatorHeight, last.Right - first.Left, IndicatorHeight);
                }
            }
        }

        private void OnThumbnailMouseDown(object sender, MouseEventArgs e)
        {
            dragSource = (CameraThumbnail)sender;
            dragStart = e.Location;
            if (e.Button == MouseButtons.Left)
            {
                int index = thumbnails.IndexOf(dragSource);
                SelectControl(index);
                ThumbnailSelectionChanged?.Invoke(this, new ThumbnailSelectionChangedEventArgs(index));
            }
        }

        private void OnThumbnailMouseMove(object sender, MouseEventArgs e)
        {
            if (dragSource == sender && e.Button == MouseButtons.Left &&
                (Math.Abs(e.X - dragStart.X) >= SystemInformation.DragSize.Width || Math.Abs(e.Y - dragStart.Y) >= SystemInformation.DragSize.Height))
            {
                var source = dragSource;
                dragSource = null;
                source.DoDragDrop(source, DragDropEffects.Move);
            }
        }

        private void OnThumbnailDragDrop(object sender, DragEventArgs e)
        {
            int from = thumbnails.IndexOf(e.Data.GetData(typeof(CameraThumbnail)) as CameraThumbnail);
            int to = thumbnails.IndexOf((CameraThumbnail)sender);
            if (from >= 0 && to >= 0 && from != to)
            {
                SwapThumbnails(from, to);
                ThumbnailsSwapped?.Invoke(this, new ThumbnailsSwappedEventArgs(from, to));
            }
        }
    }
}
