/*
 * A button that paints itself from its ColorInformation when Theme is Desktop and
 * PaintingHandledByParent is off. The mouse and click overrides only record state in three flags.
 * OnPaint turns those flags into one colour set in a fixed order: disabled, then pressed, then
 * hovered, then selected, then normal. It fills a vertical gradient with a border, then centres
 * the image and text together. Any other theme, or PaintingHandledByParent, hands painting back to
 * Button.
 */
namespace SMPCustomControls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Themes;

    /// <summary>
    /// A button painted from a <see cref="ColorInformation"/> under the Desktop theme, with the
    /// colours of its state (normal, mouse over, pressed, selected, disabled); under the System
    /// theme, or when its parent paints it, it is a plain button.
    /// </summary>
    public class DSButton : Button
    {
        /// <summary>
        /// Set on mouse enter and cleared on mouse leave; only OnPaint reads it.
        /// </summary>
        private bool mouseOver;

        /// <summary>
        /// Set on mouse down and cleared on mouse up; while set, it outranks hover in OnPaint.
        /// </summary>
        private bool mouseDown;

        private bool isButtonSelected;

        public ButtonAppearanceStyle AppearanceStyle { get; set; }

        /// <summary>Whether a click toggles the button's selected state.</summary>
        public bool CanSelectButton { get; set; }

        public ColorInformation ColorInformation { get; set; } = new ColorInformation();

        public bool DrawBackgroundInNormalState { get; set; }

        public int ImageTextSpacing { get; set; }

        /// <summary>
        /// Write-only: setting it stores the flag and invalidates the button so the new colours
        /// show at once.
        /// </summary>
        public bool IsButtonSelected
        {
            set
            {
                isButtonSelected = value;
                Invalidate();
            }
        }

        /// <summary>The image shown when no image-list image is set.</summary>
        public Image NormalImage { get; set; }

        public bool PaintingHandledByParent { get; set; }

        public ControlsTheme Theme { get; set; }

        /// <summary>
        /// The toggle happens before base.OnClick, so Click handlers already see the new selected
        /// state.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (CanSelectButton)
            {
                IsButtonSelected = !isButtonSelected;
            }

            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseOver = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            mouseDown = true;
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            mouseDown = false;
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (Theme != ControlsTheme.Desktop || PaintingHandledByParent)
            {
                base.OnPaint(pevent);
                return;
            }

            var c = ColorInformation;
            var g = pevent.Graphics;
            // The rectangle is one pixel smaller than the control because DrawRectangle covers
            // width plus one pixels; the border then lands on the last column and row instead of
            // outside the control.
            var area = new Rectangle(0, 0, Width - 1, Height - 1);
            // Clearing with the parent's colour makes unfilled states match what lies behind the
            // button; without a parent, the button's own BackColor is used.
            g.Clear(Parent?.BackColor ?? BackColor);
            // Text starts as the normal glyph colour, and only the disabled branch replaces it.
            Color border, begin, end, text = c.NormalGlyphColor;
            // Example: an enabled, selected button under a pressed mouse takes the
            // SelectedMouseDown set; released but still hovered, it takes SelectedMouseOver. An
            // idle, unselected button without DrawBackgroundInNormalState gets empty colours and
            // no fill.
            if (!Enabled)
            {
                (border, begin, end, text) = (c.DisabledBorderColor, c.DisabledGradientBeginColor, c.DisabledGradientEndColor, c.DisabledGlyphColor);
            }
            else if (mouseDown)
            {
                (border, begin, end) = isButtonSelected ? (c.SelectedMouseDownBorderColor, c.SelectedMouseDownGradientBeginColor, c.SelectedMouseDownGradientEndColor) : (c.MouseDownBorderColor, c.MouseDownGradientBeginColor, c.MouseDownGradientEndColor);
            }
            else if (mouseOver)
            {
                (border, begin, end) = isButtonSelected ? (c.SelectedMouseOverBorderColor, c.SelectedMouseOverGradientBeginColor, c.SelectedMouseOverGradientEndColor) : (c.MouseOverBorderColor, c.MouseOverGradientBeginColor, c.MouseOverGradientEndColor);
            }
            else if (isButtonSelected)
            {
                (border, begin, end) = (c.SelectedBorderColor, c.SelectedGradientBeginColor, c.SelectedGradientEndColor);
            }
            else
            {
                (border, begin, end) = DrawBackgroundInNormalState ? (c.NormalBorderColor, c.NormalGradientBeginColor, c.NormalGradientEndColor) : (Color.Empty, Color.Empty, Color.Empty);
            }

            // Skipping on an empty begin colour leaves the state bare. The size check avoids
            // building a gradient brush over a zero-size area, which GDI+ rejects.
            if (begin != Color.Empty && area.Width > 0 && area.Height > 0)
            {
                // An empty end colour gives a solid fill of the begin colour.
                using (var brush = new LinearGradientBrush(area, begin, end.IsEmpty ? begin : end, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(brush, area);
                }

                using (var pen = new Pen(border))
                {
                    g.DrawRectangle(pen, area);
                }
            }

            // The Button's own Image wins; NormalImage is used only when Image is null.
            var image = Image ?? NormalImage;
            // The width the image takes in the row, including the gap before the text. It is zero
            // when there is no image, so the text is centred on its own.
            int imageWidth = image == null ? 0 : image.Width + ImageTextSpacing;
            if (AppearanceStyle == ButtonAppearanceStyle.ImageOnly)
            {
                if (image != null)
                {
                    g.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
                }

                return;
            }

            var textSize = TextRenderer.MeasureText(Text, Font);
            // Centres image and text as one block. For example, Width 100, a 16-pixel image with
            // spacing 4 and 40-pixel text give left = (100-20-40)/2 = 20, with the image at 20 and
            // the text at 40.
            int left = (Width - imageWidth - textSize.Width) / 2;
            if (image != null)
            {
                g.DrawImage(image, left, (Height - image.Height) / 2, image.Width, image.Height);
            }

            // An empty glyph colour falls back to ForeColor.
            TextRenderer.DrawText(g, Text, Font, new Point(left + imageWidth, (Height - textSize.Height) / 2), text.IsEmpty ? ForeColor : text);
        }
    }
}
