namespace Cameras.Settings
{
    /// <summary>
    /// A text label showing the current date and time.
    /// </summary>
    public interface IDateTimeLabelSettings : ITextLabelSettings
    {
        /// <summary>.NET date-time format of the label.</summary>
        string DateTimeFormat { get; set; }
    }
}
