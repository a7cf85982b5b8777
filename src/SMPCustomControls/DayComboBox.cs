namespace SMPCustomControls
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A combo box of week days; names each day in the current language.
    /// </summary>
    public class DayComboBox : ComboBox
    {
        public static string GetDayName(DayOfWeek day)
        {
            return CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(day);
        }
    }
}
