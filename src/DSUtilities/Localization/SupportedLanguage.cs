namespace DSUtilities.Localization
{
    /// <summary>
    /// The user-interface languages the utility library offers.
    /// </summary>
    public enum SupportedLanguage
    {
        English,
        French,
        German,
        Italiano,
        Spanish,
        Japanese
    }
}
