namespace CommandLineParser
{
    /// <summary>
    /// What the command line asks the program to do.
    /// </summary>
    public enum Command
    {
        Start,
        Backup,
        RunMediaAnalyzerScheduledTask
    }
}
