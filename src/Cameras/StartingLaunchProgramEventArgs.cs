namespace Cameras
{
    using System;

    /// <summary>Data of a program about to be launched.</summary>
    public class StartingLaunchProgramEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public StartingLaunchProgramEventArgs(string programName, string parameters)
        {
            ProgramName = programName;
            Parameters = parameters;
        }

        /// <summary>Gets the program.</summary>
        public string ProgramName { get; }

        /// <summary>Gets its command-line parameters.</summary>
        public string Parameters { get; }
    }
}
