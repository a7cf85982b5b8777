namespace HiddenStrings
{
    /// <summary>
    /// The string table as the files importing this namespace reach it; every lookup is the
    /// resource library's own.
    /// </summary>
    public static class StringLookup
    {
        public static string GetString(int id)
        {
            return Resources2.StringLookup.GetString(id);
        }
    }
}
