/*
 * Stores the application settings as one XML row with Id 1 in the ApplicationSettings table,
 * through the IDMLManager it is given. Reading deserializes that row. When the query gives no
 * string, for example when there is no row, it builds default settings and creates their event-log
 * and recording folders. Writing serializes the settings and inserts or replaces row 1, so
 * repeated saves keep a single row.
 */
namespace Settings.DBPersisters
{
    using System;
    using System.Data.SQLite;
    using System.IO;
    using ApplicationSettings;
    using DatabaseManagerSQLite;
    using SettingsContract;

    /// <summary>
    /// Keeps the application settings as one XML record of the ApplicationSettings table.
    /// </summary>
    public sealed class ApplicationSettingsPersisterUsingSQLite : IApplicationSettingsPersister
    {
        private readonly IDMLManager dmlManager;

        public ApplicationSettingsPersisterUsingSQLite(IDMLManager dmlManager)
        {
            this.dmlManager = dmlManager;
        }

        public IApplicationSettings GetApplicationSettings()
        {
            var data = dmlManager.ExecuteScalar(new SQLiteCommand("SELECT Data FROM ApplicationSettings WHERE Id = 1"));
            // A null or DBNull result fails this pattern, and both lead to the defaults.
            if (data is string xml)
            {
                return SettingsBase.FromXml<IApplicationSettings>(xml);
            }

            // A new install: its default folders are made, as the installer would make them.
            var settings = new AppSettings();
            Directory.CreateDirectory(settings.GeneralSettings.EventLogLocationFolder);
            Directory.CreateDirectory(settings.GeneralSettings.MediaFileSettings.RecordingFolderPath);
            return settings;
        }

        public void UpdateApplicationSettings(IApplicationSettings settings)
        {
            var command = new SQLiteCommand("INSERT OR REPLACE INTO ApplicationSettings (Id, Data) VALUES (1, @data)");
            // The cast requires the settings to derive from SettingsBase; any other implementation
            // throws InvalidCastException.
            command.Parameters.AddWithValue("@data", SettingsBase.ToXml((SettingsBase)settings));
            dmlManager.ExecuteNonQuery(command);
        }

        /// <summary>
        /// The manager is passed in from outside and is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
