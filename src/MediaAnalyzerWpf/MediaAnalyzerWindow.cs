namespace MediaAnalyzerWpf
{
    using System.Collections.Generic;
    using System.Linq;
    using ApplicationSettings;
    using Cameras;
    using DatabaseManagerSQLite;

    /// <summary>
    /// The Media Analyzer window (WPF): browses the cameras' recordings and photos. WPF is not
    /// rebuilt here, so it is a plain window holding what it is opened with; under Mono it cannot open.
    /// </summary>
    internal class MediaAnalyzerWindow : System.Windows.Window
    {
        private readonly List<ICamera> cameras;

        private readonly IDMLManager dmlManager;

        private readonly int selectedCameraId;

        private readonly IMediaAnalyzerSettings settings;

        private readonly List<Cameras.Settings.ICameraSettings> cameraSettingsList;

        public MediaAnalyzerWindow(IEnumerable<ICamera> cameras, IDMLManager dmlManager, int selectedCameraId, IMediaAnalyzerSettings settings)
        {
            this.cameras = cameras.ToList();
            this.dmlManager = dmlManager;
            this.selectedCameraId = selectedCameraId;
            this.settings = settings;
            cameraSettingsList = this.cameras.Select(c => c.Settings).ToList();
            Title = "Media Analyzer";
        }

        /// <summary>Adds a camera the main window added to the cameras browsed.</summary>
        public void AddCamera(Cameras.Settings.ICameraSettings cameraSettings)
        {
            cameraSettingsList.Add(cameraSettings);
        }

        /// <summary>Replaces the settings of a camera whose settings changed.</summary>
        public void ModifyCamera(Cameras.Settings.ICameraSettings cameraSettings)
        {
            RemoveCamera(cameraSettings);
            AddCamera(cameraSettings);
        }

        /// <summary>Drops a camera the main window removed.</summary>
        public void RemoveCamera(Cameras.Settings.ICameraSettings cameraSettings)
        {
            int id = ((Cameras.Settings.Ex.CameraSettingsDecor)cameraSettings).Id;
            cameraSettingsList.RemoveAll(s => ((Cameras.Settings.Ex.CameraSettingsDecor)s).Id == id);
        }
    }
}
