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

        public MediaAnalyzerWindow(IEnumerable<ICamera> cameras, IDMLManager dmlManager, int selectedCameraId, IMediaAnalyzerSettings settings)
        {
            this.cameras = cameras.ToList();
            this.dmlManager = dmlManager;
            this.selectedCameraId = selectedCameraId;
            this.settings = settings;
            Title = "Media Analyzer";
        }
    }
}
