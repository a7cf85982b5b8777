namespace Cameras
{
    using System;

    /// <summary>Data of a folder found short of disk space.</summary>
    public class EncounteredLowDiscSpaceEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public EncounteredLowDiscSpaceEventArgs(string folderPath)
        {
            FolderPath = folderPath;
        }

        /// <summary>Gets the folder.</summary>
        public string FolderPath { get; }
    }
}
