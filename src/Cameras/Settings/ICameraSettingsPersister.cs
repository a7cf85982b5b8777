namespace Cameras.Settings
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads and writes the camera records of a database.
    /// </summary>
    public interface ICameraSettingsPersister : IDisposable
    {
        /// <summary>Every stored camera, in index order.</summary>
        IEnumerable<ICameraSettings> GetAllCameraSettings();

        /// <summary>Stores a new camera and returns its id.</summary>
        int InsertCameraSettings(ICameraSettings settings);

        void UpdateCameraSettings(ICameraSettings settings);

        void DeleteCameraSettings(ICameraSettings settings);
    }
}
