/*
 * Keeps the upload profiles in one in-memory list, mirrored in a SQLite table with one XML record
 * per profile. The single instance is created lazily; creating it loads every stored profile. Each
 * add, update or remove changes the list and the table under one lock. Add and update then raise
 * their event after the lock is released; removal raises none.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using DatabaseManagerSQLite;
    using FileUploader;
    using Settings.DBPersisters;
    using SettingsContract;

    /// <summary>
    /// The upload profiles, kept in the settings database (one XML record each): read once on
    /// first use, written back on every change.
    /// </summary>
    public sealed class FtpProfileManager
    {
        /// <summary>
        /// Lazy creates the instance once, on the first read of Instance, and that is when the
        /// database is first read.
        /// </summary>
        private static readonly Lazy<FtpProfileManager> instance = new Lazy<FtpProfileManager>(() => new FtpProfileManager());
        /// <summary>
        /// Guards the list together with the database write, so the two change as one step for
        /// other threads.
        /// </summary>
        private readonly object syncLock = new object();
        private readonly List<IUploadProfile> profiles;

        private FtpProfileManager()
        {
            profiles = LoadProfiles();
        }

        public static FtpProfileManager Instance
        {
            get { return instance.Value; }
        }

        public event EventHandler<ProfileEventArgs> NewProfileAdded;

        public event EventHandler<ProfileEventArgs> ProfileUpdated;

        /// <summary>A snapshot of the profiles.</summary>
        public IEnumerable<IUploadProfile> FtpUploadProfiles
        {
            // Returns an array copy, so callers can enumerate while other threads change the list.
            get { lock (syncLock) return profiles.ToArray(); }
        }

        /// <summary>The profile with that guid (case ignored), or null.</summary>
        public IUploadProfile GetProfile(string guid)
        {
            // A guid that matches nothing gives null.
            lock (syncLock)
                return profiles.FirstOrDefault(p => string.Equals(p.Guid, guid, StringComparison.OrdinalIgnoreCase));
        }

        public void AddProfile(IUploadProfile profile)
        {
            lock (syncLock)
            {
                profiles.Add(profile);
                // The list changes first. The event below is raised only after the insert returns.
                Store("INSERT INTO FtpProfiles (Guid, Data) VALUES (@guid, @data)", profile);
            }
            // Raised outside the lock, so handlers run without holding it.
            NewProfileAdded?.Invoke(this, new ProfileEventArgs(profile.Guid, false));
        }

        /// <summary>Replaces the profile of the same guid.</summary>
        public void UpdateProfile(IUploadProfile profile)
        {
            lock (syncLock)
            {
                int index = profiles.FindIndex(p => string.Equals(p.Guid, profile.Guid, StringComparison.OrdinalIgnoreCase));
                // An unknown guid throws before anything is written.
                if (index < 0)
                    throw new ArgumentException(profile.Guid, nameof(profile));
                profiles[index] = profile;
                // COLLATE NOCASE makes the row match the same guids that the case-insensitive list
                // search finds.
                Store("UPDATE FtpProfiles SET Data = @data WHERE Guid = @guid COLLATE NOCASE", profile);
            }
            ProfileUpdated?.Invoke(this, new ProfileEventArgs(profile.Guid, true));
        }

        public void RemoveProfile(string guid)
        {
            lock (syncLock)
            {
                // RemoveAll drops every case-insensitive match. An unknown guid removes nothing
                // and deletes no row.
                profiles.RemoveAll(p => string.Equals(p.Guid, guid, StringComparison.OrdinalIgnoreCase));
                var command = new SQLiteCommand("DELETE FROM FtpProfiles WHERE Guid = @guid COLLATE NOCASE");
                command.Parameters.AddWithValue("@guid", guid);
                GetDMLManager().ExecuteNonQuery(command);
            }
        }

        private static List<IUploadProfile> LoadProfiles()
        {
            // Ordering by rowid returns the profiles in insertion order. Each Data column is
            // turned back into a profile from its XML.
            return GetDMLManager().ExecuteQuery(new SQLiteCommand("SELECT Data FROM FtpProfiles ORDER BY rowid")).Rows.Cast<DataRow>()
                .Select(row => SettingsBase.FromXml<IUploadProfile>((string)row["Data"])).ToList();
        }

        private static void Store(string sql, IUploadProfile profile)
        {
            var command = new SQLiteCommand(sql);
            command.Parameters.AddWithValue("@guid", profile.Guid);
            // The cast throws InvalidCastException for a profile that is not a SettingsBase.
            command.Parameters.AddWithValue("@data", SettingsBase.ToXml((SettingsBase)profile));
            GetDMLManager().ExecuteNonQuery(command);
        }

        /// <summary>The settings database, with the profiles table created when missing.</summary>
        private static IDMLManager GetDMLManager()
        {
            IDMLManager dmlManager = ApplicationDatabaseManager.GetDMLManager();
            // Runs on every call, so the table exists before the first load or any write.
            dmlManager.ExecuteNonQuery(new SQLiteCommand("CREATE TABLE IF NOT EXISTS FtpProfiles (Guid TEXT PRIMARY KEY, Data TEXT NOT NULL)"));
            return dmlManager;
        }
    }
}
