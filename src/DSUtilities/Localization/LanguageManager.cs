/*
 * Maps each language choice to a fixed culture name, sets that culture on the calling thread, and
 * raises LanguageChanged only when it differs from the stored culture. The single Instance starts
 * at en-US, so choosing English first raises nothing.
 */
namespace DSUtilities.Localization
{
    using System;
    using System.Globalization;
    using System.Threading;
    using ApplicationSettings;

    /// <summary>
    /// Keeps the culture of the user-interface language. Changing the language switches the
    /// calling thread's culture and raises <see cref="LanguageChanged"/> so other parts can
    /// switch their own threads and texts.
    /// </summary>
    public sealed class LanguageManager : ILanguageManager
    {
        private CultureInfo currentCulture = CultureInfo.GetCultureInfo("en-US");

        private LanguageManager()
        {
        }

        public static LanguageManager Instance { get; } = new LanguageManager();

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        public CultureInfo GetCurrentCultureInfo() => currentCulture;

        /// <summary>Switches to the language chosen in the application settings.</summary>
        public void ChangeLanguage(ApplicationLanguage language)
        {
            switch (language)
            {
                // Any value not listed here, English included, falls back to en-US.
                case ApplicationLanguage.French: ChangeCulture("fr-FR"); break;
                case ApplicationLanguage.German: ChangeCulture("de-DE"); break;
                case ApplicationLanguage.Italian: ChangeCulture("it-IT"); break;
                case ApplicationLanguage.Spanish: ChangeCulture("es-ES"); break;
                case ApplicationLanguage.Japanese: ChangeCulture("ja-JP"); break;
                case ApplicationLanguage.Chinese: ChangeCulture("zh-CN"); break;
                default: ChangeCulture("en-US"); break;
            }
        }

        /// <summary>Switches to one of the library's languages.</summary>
        public void ChangeLanguage(SupportedLanguage language)
        {
            switch (language)
            {
                // SupportedLanguage has no Chinese, so only the application-settings overload can
                // select zh-CN.
                case SupportedLanguage.French: ChangeCulture("fr-FR"); break;
                case SupportedLanguage.German: ChangeCulture("de-DE"); break;
                case SupportedLanguage.Italiano: ChangeCulture("it-IT"); break;
                case SupportedLanguage.Spanish: ChangeCulture("es-ES"); break;
                case SupportedLanguage.Japanese: ChangeCulture("ja-JP"); break;
                default: ChangeCulture("en-US"); break;
            }
        }

        private void ChangeCulture(string name)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(name);
            // Both cultures are set before the equality test, so repeating the same choice still
            // resets this thread; other threads are left to handlers of LanguageChanged.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
            if (culture.Equals(currentCulture))
            {
                return;
            }

            // The new culture is stored before the event is raised, so handlers that call
            // GetCurrentCultureInfo see it.
            currentCulture = culture;
            LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(culture));
        }
    }
}
