namespace Cameras.Settings
{
    /// <summary>
    /// A text label showing the current date and time.
    /// </summary>
    public class DateTimeLabelSettings : TextLabelSettings, IDateTimeLabelSettings
    {
        public string DateTimeFormat { get; set; } = "G";
    }
}
