// Stand-in for the readers of the older stores no engine here can open: the SQL Server Compact
// (.sdf) database and the IP camera viewer's settings folder. Every read
// reports the store unreadable, so the program's own import-failure path runs.
namespace Settings.DBPersisters.FBDBPersisters
{
    using System.Collections.Generic;
    using System.IO;
    using ApplicationSettings;
    using Cameras.Settings;

    /// <summary>
    /// A legacy store that cannot be read here.
    /// </summary>
    public sealed class UnreadableLegacyStore : ICameraSettingsPersister, IApplicationSettingsPersister
    {
        private readonly string path;

        public UnreadableLegacyStore(string path)
        {
            this.path = path;
        }

        /// <summary>The error every read of the store at the path raises.</summary>
        public static InvalidDataException Unreadable(string path) =>
            new InvalidDataException("The legacy store cannot be read: " + path);

        public IEnumerable<ICameraSettings> GetAllCameraSettings() => throw Unreadable(path);

        public IApplicationSettings GetApplicationSettings() => throw Unreadable(path);

        public int InsertCameraSettings(ICameraSettings settings) => throw Unreadable(path);

        public void UpdateCameraSettings(ICameraSettings settings) => throw Unreadable(path);

        public void DeleteCameraSettings(ICameraSettings settings) => throw Unreadable(path);

        public void UpdateApplicationSettings(IApplicationSettings settings) => throw Unreadable(path);

        public void Dispose()
        {
        }
    }
}
