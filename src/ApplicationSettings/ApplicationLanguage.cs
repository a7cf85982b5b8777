namespace ApplicationSettings
{
    /// <summary>
    /// Languages the user interface can be shown in.
    /// </summary>
    public enum ApplicationLanguage
    {
        English,
        French,
        German,
        Italian,
        Spanish,
        Chinese,
        Japanese
    }
}
