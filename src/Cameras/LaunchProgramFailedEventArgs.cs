namespace Cameras
{
    using System;

    /// <summary>Data of a program that could not be launched.</summary>
    public class LaunchProgramFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public LaunchProgramFailedEventArgs(string programName)
        {
            ProgramName = programName;
        }

        /// <summary>Gets the program.</summary>
        public string ProgramName { get; }
    }
}
