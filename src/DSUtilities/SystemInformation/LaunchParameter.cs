namespace DSUtilities.SystemInformation
{
    /// <summary>
    /// What start-up launches: the program's path and its command-line switch.
    /// </summary>
    public class LaunchParameter
    {
        /// <summary>The name of the start-up entry.</summary>
        public string ApplicationName { get; set; }

        public string ApplicationPath { get; set; }

        public string Command { get; set; }
    }
}
