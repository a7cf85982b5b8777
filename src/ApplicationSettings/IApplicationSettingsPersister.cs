namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// Reads and writes the application settings record of a database.
    /// </summary>
    public interface IApplicationSettingsPersister : IDisposable
    {
        /// <summary>The stored settings, or defaults when none are stored.</summary>
        IApplicationSettings GetApplicationSettings();

        void UpdateApplicationSettings(IApplicationSettings settings);
    }
}
