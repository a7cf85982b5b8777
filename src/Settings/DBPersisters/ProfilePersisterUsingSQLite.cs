/*
 * Reads every upload profile from the FtpProfiles table of the database its IDMLManager reaches,
 * in rowid order, and deserializes each Data column as an IUploadProfile. It has no methods that
 * write.
 */
namespace Settings.DBPersisters
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using Cameras.Settings;
    using DatabaseManagerSQLite;
    using FileUploader;
    using SettingsContract;

    /// <summary>
    /// Reads the upload profiles kept as XML records of the FtpProfiles table.
    /// </summary>
    public sealed class ProfilePersisterUsingSQLite : IProfilePersister
    {
        private readonly IDMLManager dmlManager;

        public ProfilePersisterUsingSQLite(IDMLManager dmlManager)
        {
            this.dmlManager = dmlManager;
        }

        /// <summary>
        /// ToList runs the query and deserializes every record at once, so a record that cannot be
        /// read fails the whole call.
        /// </summary>
        public IEnumerable<IUploadProfile> GetAllProfiles() =>
            dmlManager.ExecuteQuery(new SQLiteCommand("SELECT Data FROM FtpProfiles ORDER BY rowid")).Rows.Cast<DataRow>()
                .Select(row => SettingsBase.FromXml<IUploadProfile>((string)row["Data"])).ToList();
    }
}
