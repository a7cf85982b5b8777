/*
 * Edits the date and time label settings. Before accepting, it checks the format string by
 * formatting the current time, then applies the position and opacity rules shared by all text
 * labels.
 */
namespace SecurityMonitorPro
{
    using System;
    using Cameras.Settings;

    /// <summary>Edits a copy of the date and time label drawn on a camera's picture.</summary>
    public class DateTimeLabelSettingsForm : SettingsDialog<IDateTimeLabelSettings>
    {
        public DateTimeLabelSettingsForm(IDateTimeLabelSettings settings)
            : base("Date and time label", settings, "Enabled", "X", "Y", "AlphaValue", "BackColor", "ForeColor", "DateTimeFormat")
        {
        }

        public IDateTimeLabelSettings GetDateTimeLabelSettings() => Edited;

        protected override string ValidateInput()
        {
            try
            {
                // A format string that .NET cannot apply throws FormatException, so this line
                // alone proves the format usable.
                DateTime.Now.ToString(Copy.DateTimeFormat);
            }
            catch (FormatException)
            {
                return "The date and time format is not valid.";
            }

            // Position and opacity are checked only after the format has passed.
            return LabelRules.Check(Copy);
        }
    }
}
