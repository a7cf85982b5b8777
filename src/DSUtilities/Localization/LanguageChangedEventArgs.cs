namespace DSUtilities.Localization
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Data of <see cref="ILanguageManager.LanguageChanged"/>: the culture now in use.
    /// </summary>
    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }
    }
}
