namespace MediaAnalyzerCore
{
    using System;

    /// <summary>Data of a media file moved or renamed.</summary>
    public class MediaFileMovedEventArgs : EventArgs
    {
        private readonly string sourceFilePath;
        private readonly string modifiedSourceFilePath;

        /// <summary>Creates the event data.</summary>
        public MediaFileMovedEventArgs(string sourceFilePath, string modifiedSourceFilePath)
        {
            this.sourceFilePath = sourceFilePath;
            this.modifiedSourceFilePath = modifiedSourceFilePath;
        }

        /// <summary>Gets the path before the move.</summary>
        public string GetSourceFilePath()
        {
            return sourceFilePath;
        }

        /// <summary>Gets the path after the move.</summary>
        public string GetModifiedSourceFilePath()
        {
            return modifiedSourceFilePath;
        }
    }
}
