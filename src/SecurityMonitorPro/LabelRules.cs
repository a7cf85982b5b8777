namespace SecurityMonitorPro
{
    using Cameras.Settings;

    /// <summary>The rules every text label on a camera's picture keeps.</summary>
    internal static class LabelRules
    {
        /// <summary>Returns null when the label's place and opacity are valid, otherwise why not.</summary>
        public static string Check(ITextLabelSettings label)
        {
            if (label.X < 0 || label.Y < 0)
            {
                return "The label's position cannot be negative.";
            }

            return label.AlphaValue < 0 || label.AlphaValue > 255 ? "The opacity must be between 0 and 255." : null;
        }
    }
}
