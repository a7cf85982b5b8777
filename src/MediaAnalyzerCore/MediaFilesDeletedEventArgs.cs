namespace MediaAnalyzerCore
{
    using System;
    using System.Collections.Generic;

    /// <summary>Data of media files deleted.</summary>
    public class MediaFilesDeletedEventArgs : EventArgs
    {
        private readonly IEnumerable<string> filePaths;

        /// <summary>Creates the event data.</summary>
        public MediaFilesDeletedEventArgs(IEnumerable<string> filePaths)
        {
            this.filePaths = filePaths;
        }

        /// <summary>Gets the deleted files' paths.</summary>
        public IEnumerable<string> GetFilePaths()
        {
            return filePaths;
        }
    }
}
