namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Audio alarm options.
    /// </summary>
    public interface IAudioAlarmSettings : ICloneable
    {
        /// <summary>WAV file played as the alarm.</summary>
        string AudioFilePath { get; set; }

        bool Loop { get; set; }
    }
}
