namespace CommandLineParser
{
    /// <summary>
    /// The command line, read by Parser.
    /// </summary>
    public class ParserResult
    {
        public Command Command { get; internal set; }

        public ApplicationLaunchMode ApplicationLaunchMode { get; internal set; }

        /// <summary>The file the backup is written to, for Command.Backup.</summary>
        public string BackupFileName { get; internal set; }

        /// <summary>The task to run, for Command.RunMediaAnalyzerScheduledTask.</summary>
        public string ScheduledTaskName { get; internal set; }

        /// <summary>The language to start in; null for the stored setting.</summary>
        public string Language { get; internal set; }
    }
}
