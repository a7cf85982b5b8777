namespace Helpers
{
    /// <summary>
    /// Checks text for characters the ANSI code page (Windows-1252) cannot hold, which are
    /// unsafe in camera and file names.
    /// </summary>
    public static class AnsiConversion
    {
        private static readonly System.Text.Encoding Ansi =
            System.Text.Encoding.GetEncoding(1252, System.Text.EncoderFallback.ExceptionFallback, System.Text.DecoderFallback.ExceptionFallback);

        public static bool IsContainNonAnsiCharacter(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            try
            {
                Ansi.GetBytes(text);
                return false;
            }
            catch (System.Text.EncoderFallbackException)
            {
                return true;
            }
        }
    }
}
