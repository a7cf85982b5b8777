namespace Settings.DBPersisters
{
    using System;
    using System.Data.SQLite;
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
            return data is string xml ? SettingsBase.FromXml<IApplicationSettings>(xml) : new AppSettings();
        }

        public void UpdateApplicationSettings(IApplicationSettings settings)
        {
            var command = new SQLiteCommand("INSERT OR REPLACE INTO ApplicationSettings (Id, Data) VALUES (1, @data)");
            command.Parameters.AddWithValue("@data", SettingsBase.ToXml((SettingsBase)settings));
            dmlManager.ExecuteNonQuery(command);
        }

        public void Dispose()
        {
        }
    }
}
