namespace MediaAnalyzerCore
{
    using System;

    /// <summary>A photo or video file a camera wrote, as kept in the media metadata store.</summary>
    public class MediaFile
    {
        /// <summary>Gets or sets the store's id of the file.</summary>
        public long FileId { get; set; }

        /// <summary>Gets or sets the id of the camera that wrote the file.</summary>
        public int CameraId { get; set; }

        /// <summary>Gets or sets when the file was written.</summary>
        public DateTime FileCreationDateTime { get; set; }

        /// <summary>Gets or sets the file name without folder.</summary>
        public string FileName { get; set; }

        /// <summary>Gets or sets the folder holding the file.</summary>
        public string FileParentFolder { get; set; }

        /// <summary>Gets or sets the size in bytes.</summary>
        public long FileSize { get; set; }

        /// <summary>Gets or sets whether it is a photo or a video.</summary>
        public MediaType MediaFileType { get; set; }

        /// <summary>Gets or sets the text logged for the file.</summary>
        public string LogString { get; set; }
    }
}
