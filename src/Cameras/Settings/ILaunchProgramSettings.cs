namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Program started on an event.
    /// </summary>
    public interface ILaunchProgramSettings : ICloneable
    {
        string ProgramName { get; set; }

        string Parameters { get; set; }
    }
}
