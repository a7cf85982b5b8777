/*
 * The user-interface state kept in the settings record between runs: the preview layout and its
 * page, which cameras are selected and in view, the event-log pane's mode, height and camera, the
 * thumbnail strip height, the main window's state, size and location, and the import/export
 * folder.
 */
namespace ApplicationSettings
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Window layout and selections remembered between runs.
    /// </summary>
    public interface IApplicationState
    {
        PreviewLayoutManager.PreviewLayout PreviewLayout { get; set; }

        int PreviewLayoutPageNumber { get; set; }

        bool PreviewLayoutSelectedByUser { get; set; }

        int SelectedCameraIndex { get; set; }

        int CameraInViewStartIndex { get; set; }

        EventLogViewerMode EventLogMode { get; set; }

        int EventLogHeight { get; set; }

        int EventLogSelectedCameraId { get; set; }

        /// <summary>Unscaled pixels.</summary>
        int ThumbnailStripHeight { get; set; }

        FormWindowState MainWindowState { get; set; }

        Size MainWindowSize { get; set; }

        Point MainWindowLocation { get; set; }

        string ImportExportFolderLocation { get; set; }
    }
}
