namespace DSUtilities.Localization
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Gives the culture of the language the user chose and tells when it changes.
    /// </summary>
    public interface ILanguageManager
    {
        event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        CultureInfo GetCurrentCultureInfo();
    }
}
