/*
 * Stores each camera's settings as XML in a row of the Cameras table, with the camera's Index in
 * its own column for ordering. Reading returns all cameras ordered by CameraIndex and then Id.
 * Each one is deserialized as CameraSettingsDecor and given the row id as its Id. Inserting
 * returns the new row id. The caller must set that id on the settings before updating or deleting,
 * because both find the row by settings.Id.
 */
namespace Settings.DBPersisters
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using DatabaseManagerSQLite;
    using SettingsContract;

    /// <summary>
    /// Keeps each camera's settings as an XML record of the Cameras table; the row id is the camera id.
    /// </summary>
    public sealed class CameraSettingsPersisterUsingSQLite : ICameraSettingsPersister
    {
        private readonly IDMLManager dmlManager;

        public CameraSettingsPersisterUsingSQLite(IDMLManager dmlManager)
        {
            this.dmlManager = dmlManager;
        }

        public IEnumerable<ICameraSettings> GetAllCameraSettings()
        {
            // Id breaks ties between cameras that share an index, so two reads give the same
            // order.
            var rows = dmlManager.ExecuteQuery(new SQLiteCommand("SELECT Id, Data FROM Cameras ORDER BY CameraIndex, Id"));
            return rows.Rows.Cast<DataRow>().Select(row =>
            {
                var settings = SettingsBase.FromXml<CameraSettingsDecor>((string)row["Data"]);
                // The row id, not any value in the XML, becomes the Id. Convert.ToInt32 accepts
                // the 64-bit integer SQLite returns.
                settings.Id = Convert.ToInt32(row["Id"]);
                return (ICameraSettings)settings;
            }).ToList();
        }

        public int InsertCameraSettings(ICameraSettings settings)
        {
            // The INSERT yields no rows, so the value read back is the new row's id from
            // last_insert_rowid.
            var command = new SQLiteCommand("INSERT INTO Cameras (CameraIndex, Data) VALUES (@index, @data); SELECT last_insert_rowid();");
            AddValues(command, settings);
            return Convert.ToInt32(dmlManager.ExecuteScalar(command));
        }

        public void UpdateCameraSettings(ICameraSettings settings)
        {
            var command = new SQLiteCommand("UPDATE Cameras SET CameraIndex = @index, Data = @data WHERE Id = @id");
            AddValues(command, settings);
            command.Parameters.AddWithValue("@id", settings.Id);
            // An Id that matches no row updates nothing and raises no error.
            dmlManager.ExecuteNonQuery(command);
        }

        public void DeleteCameraSettings(ICameraSettings settings)
        {
            var command = new SQLiteCommand("DELETE FROM Cameras WHERE Id = @id");
            command.Parameters.AddWithValue("@id", settings.Id);
            dmlManager.ExecuteNonQuery(command);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Insert and update both call this, so they write the index and the XML the same way.
        /// </summary>
        private static void AddValues(SQLiteCommand command, ICameraSettings settings)
        {
            command.Parameters.AddWithValue("@index", settings.Index);
            command.Parameters.AddWithValue("@data", SettingsBase.ToXml((SettingsBase)settings));
        }
    }
}
