namespace Recordings
{
    using System.Windows.Forms;
    using AppEventLog;
    using MediaAnalyzerCore;
    using MetadataStore;

    /// <summary>Names a recorded media file a link opens.</summary>
    public class RecordingFile : CommandArgs
    {
        /// <summary>Creates the arguments for a file (the path may be empty).</summary>
        public RecordingFile(string fullPath)
        {
            FileName = fullPath;
        }

        /// <summary>Gets the file's full path.</summary>
        public string FileName { get; }

        /// <summary>Gets or sets the window the file is opened over; null for the main window.</summary>
        public IWin32Window ParentWindow { get; set; }

        /// <summary>Gets or sets the media metadata store to show the file with; null for none.</summary>
        public IMetadataStore<MediaFile> MetadataStore { get; set; }
    }
}
