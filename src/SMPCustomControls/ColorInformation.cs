/*
 * A plain set of colours and float stops, grouped by button state: normal, mouse over, mouse down,
 * selected, selected with mouse over or down, and disabled. DSButton reads it in OnPaint to fill
 * its gradient, draw its border and colour its text. Every member is an independent auto-property
 * with no defaults or checks, so an unset colour stays Color.Empty.
 */
namespace SMPCustomControls
{
    using System.Drawing;

    /// <summary>
    /// The colours a <see cref="DSButton"/> is painted with in each of its states: the border,
    /// the gradient and its stops, the glow and the glyph.
    /// </summary>
    public class ColorInformation
    {
        /// <summary>
        /// DSButton reads the disabled border, gradient and glyph colours whenever the button is
        /// disabled, before it looks at any mouse or selected state.
        /// </summary>
        public Color DisabledBorderColor { get; set; }

        /// <summary>
        /// Replaces the text colour only while the button is disabled; an empty value falls back to
        /// ForeColor.
        /// </summary>
        public Color DisabledGlyphColor { get; set; }

        /// <summary>
        /// In every state, an empty begin colour makes DSButton skip both the fill and the border,
        /// and an empty end colour gives a solid fill of the begin colour.
        /// </summary>
        public Color DisabledGradientBeginColor { get; set; }

        public Color DisabledGradientEndColor { get; set; }

        public Color DisabledHighlightBorderColor { get; set; }

        public Color HighlightBorderColorOnFocus { get; set; }

        /// <summary>
        /// Mouse-down colours apply while a mouse button is held on a button that is not selected.
        /// </summary>
        public Color MouseDownBorderColor { get; set; }

        public Color MouseDownGlowBeginColor { get; set; }

        public Color MouseDownGlowEndColor { get; set; }

        public Color MouseDownGlowMiddleColor { get; set; }

        public Color MouseDownGradientBeginColor { get; set; }

        public Color MouseDownGradientEndColor { get; set; }

        public Color MouseDownGradientMiddleColor { get; set; }

        public float MouseDownGradientStopEnd { get; set; }

        public float MouseDownGradientStopMiddle { get; set; }

        public float MouseDownGradientStopStart { get; set; }

        public Color MouseDownHighlightBorderColor { get; set; }

        /// <summary>
        /// Mouse-over colours apply while the pointer is over a button that is neither selected nor
        /// pressed.
        /// </summary>
        public Color MouseOverBorderColor { get; set; }

        public Color MouseOverGlowBeginColor { get; set; }

        public Color MouseOverGlowEndColor { get; set; }

        public Color MouseOverGlowMiddleColor { get; set; }

        public Color MouseOverGradientBeginColor { get; set; }

        public Color MouseOverGradientEndColor { get; set; }

        public Color MouseOverGradientMiddleColor { get; set; }

        public float MouseOverGradientStopEnd { get; set; }

        public float MouseOverGradientStopMiddle { get; set; }

        public float MouseOverGradientStopStart { get; set; }

        public Color MouseOverHighlightBorderColor { get; set; }

        /// <summary>
        /// Normal colours are painted only when DrawBackgroundInNormalState is set; otherwise the
        /// normal state shows just the cleared background.
        /// </summary>
        public Color NormalBorderColor { get; set; }

        public Color NormalGlowBeginColor { get; set; }

        public Color NormalGlowEndColor { get; set; }

        public Color NormalGlowMiddleColor { get; set; }

        /// <summary>
        /// Text colour for every enabled state, not just the normal one; an empty value falls back
        /// to the button's ForeColor.
        /// </summary>
        public Color NormalGlyphColor { get; set; }

        public Color NormalGradientBeginColor { get; set; }

        public Color NormalGradientEndColor { get; set; }

        public Color NormalGradientMiddleColor { get; set; }

        public float NormalGradientStopEnd { get; set; }

        public float NormalGradientStopMiddle { get; set; }

        public float NormalGradientStopStart { get; set; }

        public Color NormalHighlightBorderColor { get; set; }

        /// <summary>
        /// Selected colours apply to a selected button that the pointer is neither over nor
        /// pressing.
        /// </summary>
        public Color SelectedBorderColor { get; set; }

        public Color SelectedGlowBeginColor { get; set; }

        public Color SelectedGlowEndColor { get; set; }

        public Color SelectedGlowMiddleColor { get; set; }

        public Color SelectedGradientBeginColor { get; set; }

        public Color SelectedGradientEndColor { get; set; }

        public Color SelectedGradientMiddleColor { get; set; }

        public float SelectedGradientStopEnd { get; set; }

        public float SelectedGradientStopMiddle { get; set; }

        public float SelectedGradientStopStart { get; set; }

        public Color SelectedHighlightBorderColor { get; set; }

        /// <summary>
        /// Used instead of the plain mouse-down colours when the pressed button is selected.
        /// </summary>
        public Color SelectedMouseDownBorderColor { get; set; }

        public Color SelectedMouseDownGlowBeginColor { get; set; }

        public Color SelectedMouseDownGlowEndColor { get; set; }

        public Color SelectedMouseDownGlowMiddleColor { get; set; }

        public Color SelectedMouseDownGradientBeginColor { get; set; }

        public Color SelectedMouseDownGradientEndColor { get; set; }

        public Color SelectedMouseDownGradientMiddleColor { get; set; }

        public float SelectedMouseDownGradientStopEnd { get; set; }

        public float SelectedMouseDownGradientStopMiddle { get; set; }

        public float SelectedMouseDownGradientStopStart { get; set; }

        public Color SelectedMouseDownHighlightBorderColor { get; set; }

        /// <summary>
        /// Used instead of the plain mouse-over colours when the hovered button is selected.
        /// </summary>
        public Color SelectedMouseOverBorderColor { get; set; }

        public Color SelectedMouseOverGlowBeginColor { get; set; }

        public Color SelectedMouseOverGlowEndColor { get; set; }

        public Color SelectedMouseOverGlowMiddleColor { get; set; }

        public Color SelectedMouseOverGradientBeginColor { get; set; }

        public Color SelectedMouseOverGradientEndColor { get; set; }

        public Color SelectedMouseOverGradientMiddleColor { get; set; }

        public float SelectedMouseOverGradientStopEnd { get; set; }

        public float SelectedMouseOverGradientStopMiddle { get; set; }

        public float SelectedMouseOverGradientStopStart { get; set; }

        public Color SelectedMouseOverHighlightBorderColor { get; set; }
    }
}
