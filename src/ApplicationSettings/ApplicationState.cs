namespace ApplicationSettings
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using SettingsContract;

    /// <summary>
    /// Window layout and selections remembered between runs.
    /// </summary>
    public class ApplicationState : SettingsBase, IApplicationState
    {
        public PreviewLayoutManager.PreviewLayout PreviewLayout { get; set; }

        public int PreviewLayoutPageNumber { get; set; }

        public bool PreviewLayoutSelectedByUser { get; set; }

        public int SelectedCameraIndex { get; set; } = -1;

        public int CameraInViewStartIndex { get; set; }

        public EventLogViewerMode EventLogMode { get; set; }

        public int EventLogHeight { get; set; } = 150;

        public int EventLogSelectedCameraId { get; set; } = -1;

        public int ThumbnailStripHeight { get; set; } = 100;

        public FormWindowState MainWindowState { get; set; } = FormWindowState.Normal;

        public Size MainWindowSize { get; set; } = new Size(1024, 700);

        public Point MainWindowLocation { get; set; } = new Point(50, 50);

        public string ImportExportFolderLocation { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
}
