// Several files reach StringLookup without importing Resources2; the alias lets every file name it.
global using StringLookup = Resources2.StringLookup;

namespace Resources2
{
    using System.Globalization;

    /// <summary>
    /// Lookup of the program's hidden strings. Their texts are not part of this code, so each
    /// lookup gives back the string's id in invariant digits (for example "2252").
    /// </summary>
    public static class StringLookup
    {
        /// <summary>Returns the id of the hidden string as invariant digits.</summary>
        public static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);

        /// <summary>Same lookup as <see cref="GetString"/>.</summary>
        public static string Get(int id) => GetString(id);
    }
}
