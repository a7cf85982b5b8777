namespace CommandLineParser
{
    using System;
    using SecurityMonitorPro.StringResource;

    /// <summary>
    /// Reads the program's command line: the launch mode switches written for start-up
    /// (Strings.HiddenMode, Strings.FullPreviewMode), /background, /backup FILE, /task NAME for a
    /// scheduled task and /language CODE. Other arguments are left to the code that reads them
    /// (the camera import's "41 PATH").
    /// </summary>
    public static class Parser
    {
        public static ParserResult Parse(string[] args)
        {
            var result = new ParserResult();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (Is(arg, Strings.HiddenMode))
                {
                    result.ApplicationLaunchMode = ApplicationLaunchMode.HiddenMode;
                }
                else if (Is(arg, Strings.FullPreviewMode))
                {
                    result.ApplicationLaunchMode = ApplicationLaunchMode.FullPreviewMode;
                }
                else if (Is(arg, "/background"))
                {
                    result.ApplicationLaunchMode = ApplicationLaunchMode.BackgroundMode;
                }
                else if (Is(arg, "/backup"))
                {
                    result.Command = Command.Backup;
                    result.BackupFileName = ValueOf(args, ++i);
                }
                else if (Is(arg, "/task"))
                {
                    result.Command = Command.RunMediaAnalyzerScheduledTask;
                    result.ScheduledTaskName = ValueOf(args, ++i);
                }
                else if (Is(arg, "/language"))
                {
                    result.Language = ValueOf(args, ++i);
                }
            }

            return result;
        }

        private static bool Is(string arg, string name) => string.Equals(arg, name, StringComparison.OrdinalIgnoreCase);

        /// <summary>The switch's value; null when the command line ends first.</summary>
        private static string ValueOf(string[] args, int index) => index < args.Length ? args[index] : null;
    }
}
