/*
 * Edits a text label. The grid shows only six plain properties of the copy, and the formatted text
 * is edited in a rich text box added to the grid's parent. Stored text starting with the RTF
 * header loads as RTF; any other text loads as plain text.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using Cameras.Settings;

    /// <summary>Edits a copy of a text label drawn on a camera's picture: its formatted text, place and colours.</summary>
    public class TextLabelSettingsForm : SettingsDialog<ITextLabelSettings>
    {
        private readonly RichTextBox text = new RichTextBox { Dock = DockStyle.Top, Height = 90 };

        public TextLabelSettingsForm(ITextLabelSettings settings, string displayName)
            : base("Text label - " + displayName, settings, "Enabled", "X", "Y", "AlphaValue", "BackColor", "ForeColor")
        {
            Grid.Parent.Controls.Add(text);
            if (Copy.RtfString.StartsWith(@"{\rtf", System.StringComparison.Ordinal))
            {
                text.Rtf = Copy.RtfString;
            }
            else
            {
                text.Text = Copy.RtfString;
            }
        }

        public ITextLabelSettings GetTextLabelSettings() => Edited;

        protected override string ValidateInput()
        {
            if (text.TextLength == 0)
            {
                return "Enter the label's text.";
            }

            return LabelRules.Check(Copy);
        }

        protected override void OnAccepted()
        {
            // This must come before base.OnAccepted, which copies the copy's values into the
            // original; otherwise the edited text would not be kept.
            Copy.RtfString = text.Rtf;
            base.OnAccepted();
        }
    }
}
