/*
 * Extends the standard list view with owner-drawn cells whose link ranges are underlined and
 * hit-tested, sorting by column click, a Scrolled event and a banner for an empty list. Drawing
 * and hit-testing share one layout: CellBounds gives the cell, TextMargin and the small image
 * shift the start of the text, and MeasurePrefix turns a character offset into pixels.
 * OnDrawSubItem and LinkAt must therefore keep the same offsets, or clicks miss the drawn links.
 * Cell drawing runs only when OwnerDraw is set and the view is Details. The sort state lives in
 * two fields that carry over from one column click to the next.
 */
namespace DSUtilities.Controls.DSListView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A list view that, when owner-drawn with <see cref="ShowTextAsLinks"/>, draws the link
    /// ranges of <see cref="ListViewSubItemExtended"/> cells as links and raises
    /// <see cref="LinkTextClicked"/> for a click on one; it also sorts by clicked columns, tells
    /// when it scrolls, and shows a banner while empty.
    /// </summary>
    public class DSListView : ListView
    {
        /// <summary>
        /// Win32 WM_PAINT: after the list has painted itself, the banner is drawn on top.
        /// </summary>
        private const int WmPaint = 0x000F;

        /// <summary>
        /// Win32 WM_VSCROLL, sent when the vertical scroll bar moves the list; it raises Scrolled.
        /// </summary>
        private const int WmVScroll = 0x0115;

        /// <summary>
        /// The gap in pixels between the cell edge and the image, and between the image and the
        /// text. Drawing and hit-testing both use it.
        /// </summary>
        private const int TextMargin = 2;

        /// <summary>
        /// -1 means no column has been sorted yet, so the first click on any column sorts
        /// ascending.
        /// </summary>
        private int sortColumn = -1;

        private bool sortDescending;

        public DSListView()
        {
            // Cuts flicker, since every cell is drawn by hand.
            DoubleBuffered = true;
        }

        public event EventHandler<LinkClickedEventArgs> LinkTextClicked;

        /// <summary>
        /// Raised after a wheel turn or a vertical scroll bar message, once the list has moved.
        /// </summary>
        public event EventHandler Scrolled;

        /// <summary>Text shown while the list is empty.</summary>
        public string BannerMessage { get; set; }

        public Color BannerMessageColor { get; set; }

        public BannerTextTopAlignment BannerTextTopAlignment { get; set; }

        public int BannerTextTopMargin { get; set; }

        public ColumnsSortType ColumnSortType { get; set; }

        /// <summary>The column indexes that sort the list under <see cref="ColumnsSortType.SelectedColumns"/>.</summary>
        public List<int> SortableColumns { get; set; }

        /// <summary>
        /// Link ranges are drawn and clickable only while this is set; otherwise cells are drawn as
        /// plain text.
        /// </summary>
        public bool ShowTextAsLinks { get; set; }

        /// <summary>
        /// The link of <paramref name="links"/> drawn at <paramref name="x"/> pixels from the start
        /// of <paramref name="text"/>, or null.
        /// </summary>
        public static Link FindLinkAt(string text, IEnumerable<Link> links, Font font, int x)
        {
            // Links are tried in the given order, and the first whose pixel span holds x wins.
            // Each span runs from the width of the text before the link to the width up to its
            // end, including the left edge but not the right. For "see docs" with a link at 4 of
            // length 4, x must lie between the widths of "see " and "see docs".
            foreach (var link in links)
            {
                int left = MeasurePrefix(text, link.Start, font);
                int right = MeasurePrefix(text, link.Start + link.Length, font);
                if (x >= left && x < right)
                {
                    return link;
                }
            }

            return null;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            // Column headers keep their standard look.
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // In Details view OnDrawSubItem draws every cell, so the item's default drawing is
            // turned off there; other views draw as usual.
            e.DrawDefault = View != View.Details;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // The cell is filled first, with the highlight colour for a selected row; the text
            // colour below switches to match.
            var area = CellBounds(e.Item, e.ColumnIndex);
            bool selected = e.Item.Selected;
            using (var background = new SolidBrush(selected ? SystemColors.Highlight : e.Item.BackColor))
            {
                e.Graphics.FillRectangle(background, area);
            }

            int x = area.X + TextMargin;
            // Only the first column shows the item's small image, and only when its index lies
            // inside the image list.
            var image = e.ColumnIndex == 0 && SmallImageList != null && e.Item.ImageIndex >= 0 && e.Item.ImageIndex < SmallImageList.Images.Count ? SmallImageList.Images[e.Item.ImageIndex] : null;
            if (image != null)
            {
                e.Graphics.DrawImage(image, x, area.Y + ((area.Height - image.Height) / 2), image.Width, image.Height);
                // Text starts after the image plus one more margin; LinkAt adds the same offset.
                x += image.Width + TextMargin;
            }

            var color = selected ? SystemColors.HighlightText : e.SubItem.ForeColor;
            const TextFormatFlags Flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;
            // Keeps only the ranges that lie wholly inside the text, in start order. The result is
            // null when links are off or the cell is not extended, and then, as with an empty
            // list, the plain text is drawn cut with an ellipsis.
            var links = ShowTextAsLinks ? (e.SubItem as ListViewSubItemExtended)?.Links.Where(l => l.Start >= 0 && l.Start + l.Length <= e.SubItem.Text.Length).OrderBy(l => l.Start).ToList() : null;
            if (links == null || links.Count == 0)
            {
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, new Rectangle(x, area.Y, area.Right - x, area.Height), color, Flags | TextFormatFlags.EndEllipsis);
                return;
            }

            using (var linkFont = new Font(e.SubItem.Font, FontStyle.Underline))
            {
                string text = e.SubItem.Text;
                int position = 0;
                // A zero-length link at the end of the text draws nothing itself; it makes the
                // loop draw the plain text after the last real link.
                foreach (var link in links.Append(new Link(text.Length, 0, null, null)))
                {
                    if (link.Start > position)
                    {
                        // Each piece is placed by measuring the whole prefix before it in the
                        // regular font, so the pieces line up as one run of text.
                        TextRenderer.DrawText(e.Graphics, text.Substring(position, link.Start - position), e.SubItem.Font, new Point(x + MeasurePrefix(text, position, e.SubItem.Font), area.Y + ((area.Height - e.SubItem.Font.Height) / 2)), color, Flags);
                    }

                    if (link.Length > 0)
                    {
                        // Link text is underlined and blue, or in the row's text colour when the
                        // row is selected.
                        TextRenderer.DrawText(e.Graphics, text.Substring(link.Start, link.Length), linkFont, new Point(x + MeasurePrefix(text, link.Start, e.SubItem.Font), area.Y + ((area.Height - e.SubItem.Font.Height) / 2)), selected ? color : Color.Blue, Flags);
                    }

                    // Max keeps the position from moving back when a link ends inside an earlier
                    // one.
                    position = Math.Max(position, link.Start + link.Length);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // LinkTextClicked is raised before the base handler, so it comes ahead of the ordinary
            // MouseClick event.
            var link = LinkAt(e.Location);
            if (link != null)
            {
                LinkTextClicked?.Invoke(this, new LinkClickedEventArgs(link, e.Button));
            }

            base.OnMouseClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A hand cursor marks a link under the pointer, found by the same hit test that clicks
            // use.
            Cursor = LinkAt(e.Location) != null ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The base call scrolls the list first, so Scrolled reports the new position.
            base.OnMouseWheel(e);
            Scrolled?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // The base runs first, so ColumnClick handlers fire even for columns that do not sort.
            base.OnColumnClick(e);
            if (ColumnSortType == ColumnsSortType.None ||
                (ColumnSortType == ColumnsSortType.SelectedColumns && (SortableColumns == null || !SortableColumns.Contains(e.Column))))
            {
                return;
            }

            // Clicking the sorted column again flips the order, and another column starts
            // ascending. Clicks on columns 2, 2 and 3 give ascending, descending, ascending.
            sortDescending = sortColumn == e.Column && !sortDescending;
            sortColumn = e.Column;
            // Setting a new comparer sorts the items at once.
            ListViewItemSorter = new ItemComparer(e.Column, sortDescending);
        }

        protected override void WndProc(ref Message m)
        {
            // The base processes the message first, so the banner is painted over the finished
            // empty list.
            base.WndProc(ref m);
            if (m.Msg == WmVScroll)
            {
                Scrolled?.Invoke(this, EventArgs.Empty);
            }
            else if (m.Msg == WmPaint && Items.Count == 0 && !string.IsNullOrEmpty(BannerMessage))
            {
                using (var graphics = CreateGraphics())
                {
                    // Middle centres one line of text: a client 200 pixels high with a 15-pixel
                    // font starts at 92. Top uses the set margin instead.
                    int top = BannerTextTopAlignment == BannerTextTopAlignment.Middle ? (ClientSize.Height - Font.Height) / 2 : BannerTextTopMargin;
                    // The banner gets two lines of height, centred and wrapped, in grey text when
                    // no colour is set.
                    TextRenderer.DrawText(graphics, BannerMessage, Font, new Rectangle(0, top, ClientSize.Width, Font.Height * 2), BannerMessageColor.IsEmpty ? SystemColors.GrayText : BannerMessageColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
                }
            }
        }

        /// <summary>The width of the text's first characters, trailing spaces included (a closing bar keeps them in the measure).</summary>
        private static int MeasurePrefix(string text, int length, Font font)
        {
            const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;
            // The bar's own width is taken away again, so "see " is measured as the width of "see
            // |" minus that of "|". A length of zero or less gives 0, and a length past the text
            // is cut to the text.
            return length <= 0 ? 0 : TextRenderer.MeasureText(text.Substring(0, Math.Min(length, text.Length)) + "|", font, Size.Empty, Flags).Width - TextRenderer.MeasureText("|", font, Size.Empty, Flags).Width;
        }

        private Rectangle CellBounds(ListViewItem item, int column)
        {
            var bounds = item.SubItems[column].Bounds;
            // The first sub-item's bounds span the whole row, so for column 0 the width is cut to
            // the first column's.
            return column == 0 && Columns.Count > 0 ? new Rectangle(bounds.X, bounds.Y, Columns[0].Width, bounds.Height) : bounds;
        }

        private Link LinkAt(Point location)
        {
            // Outside any cell, or over a cell that is not extended or has no links, there is no
            // link.
            var hit = HitTest(location);
            var cell = hit.SubItem as ListViewSubItemExtended;
            if (!ShowTextAsLinks || cell == null || cell.Links.Count == 0)
            {
                return null;
            }

            // Repeats the x offset of OnDrawSubItem, so the pointer position becomes a distance
            // from the start of the text. It uses the image list's image size rather than the
            // drawn image's width.
            int column = hit.Item.SubItems.IndexOf(cell);
            int x = CellBounds(hit.Item, column).X + TextMargin;
            if (column == 0 && SmallImageList != null && hit.Item.ImageIndex >= 0)
            {
                x += SmallImageList.ImageSize.Width + TextMargin;
            }

            return FindLinkAt(cell.Text, cell.Links, cell.Font, location.X - x);
        }

        /// <summary>Orders rows by one column's text, ascending or descending.</summary>
        private sealed class ItemComparer : IComparer
        {
            private readonly int column;

            private readonly bool descending;

            public ItemComparer(int column, bool descending)
            {
                this.column = column;
                this.descending = descending;
            }

            public int Compare(object x, object y)
            {
                // A row without this column sorts as empty text.
                string Text(object item) => column < ((ListViewItem)item).SubItems.Count ? ((ListViewItem)item).SubItems[column].Text : string.Empty;
                // Compares without regard to case in the current culture, so "apple" comes before
                // "Banana".
                int result = string.Compare(Text(x), Text(y), true, CultureInfo.CurrentCulture);
                // Descending order only reverses the sign of the comparison.
                return descending ? -result : result;
            }
        }
    }
}
