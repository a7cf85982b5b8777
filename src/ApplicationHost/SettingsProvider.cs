namespace ApplicationHost
{
    using System;
    using ApplicationSettings;
    using Settings.DBPersisters;

    /// <summary>
    /// Holds the one application settings object of the program: read from the database on first
    /// use, saved back by Save, which also tells every listener that the settings changed.
    /// The accessor names used across the program (GetSettings, GetApplicationSettings, ReadSettings,
    /// GetGeneralSettings) all return that same object.
    /// </summary>
    public class SettingsProvider
    {
        private static readonly SettingsProvider instance = new SettingsProvider();

        private readonly object syncRoot = new object();

        private IApplicationSettings settings;

        private event EventHandler SettingsChanged;

        protected SettingsProvider()
        {
        }

        public static SettingsProvider GetInstance() => instance;

        public static SettingsProvider Instance() => instance;

        /// <summary>The current settings; read from the database the first time.</summary>
        public IApplicationSettings GetSettings()
        {
            lock (syncRoot)
            {
                if (settings == null)
                {
                    using (var persister = DbPersisterFactory.Instance.CreateApplicationSettingsPersister())
                    {
                        settings = persister.GetApplicationSettings();
                    }
                }

                return settings;
            }
        }

        public IApplicationSettings GetApplicationSettings() => GetSettings();

        public IApplicationSettings ReadSettings() => GetSettings();

        public IApplicationSettings GetGeneralSettings() => GetSettings();

        /// <summary>Makes the given settings the current ones (an import) and saves them.</summary>
        public void SetApplicationSettings(IApplicationSettings newSettings)
        {
            Save(newSettings);
        }

        /// <summary>Saves the settings to the database, makes them current and raises the change.</summary>
        public void Save(IApplicationSettings newSettings)
        {
            lock (syncRoot)
            {
                using (var persister = DbPersisterFactory.Instance.CreateApplicationSettingsPersister())
                {
                    persister.UpdateApplicationSettings(newSettings);
                }

                settings = newSettings;
            }

            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SaveSettings(IApplicationSettings newSettings) => Save(newSettings);

        public void PersistApplicationSettings(IApplicationSettings newSettings) => Save(newSettings);

        public void AddSettingsChangedHandler(EventHandler handler) => SettingsChanged += handler;

        public void RemoveSettingsChanged(EventHandler handler) => SettingsChanged -= handler;

        public void AddSettingsUpdated(EventHandler handler) => SettingsChanged += handler;

        public void RemoveSettingsUpdated(EventHandler handler) => SettingsChanged -= handler;
    }
}
