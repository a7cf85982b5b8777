namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// The whole application settings tree, stored as one record.
    /// </summary>
    public interface IApplicationSettings : ICloneable
    {
        IGeneralSettings GeneralSettings { get; set; }

        IApplicationState ApplicationState { get; set; }

        IMediaAnalyzerSettings MediaAnalyzerSettings { get; set; }
    }
}
