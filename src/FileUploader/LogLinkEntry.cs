/*
 * Holds one camera media file queued for upload: where it is read from and the server folder and
 * name it goes to. The camera id and recording type sit in private fields, reached through get and
 * set methods rather than properties.
 */
namespace FileUploader
{
    using System;
    using Uploads;

    /// <summary>A media file of a camera queued for upload, with where it goes on the server.</summary>
    public sealed class LogLinkEntry : IFileSpecifications
    {
        private int cameraId;
        private UploadMode recordingType;

        /// <summary>
        /// Set once when the entry is created, so two entries for the same source file still differ
        /// when one is removed by this id.
        /// </summary>
        public Guid Guid { get; } = Guid.NewGuid();

        public ActionType ActionType { get; set; }

        public string SourceFilePath { get; set; }

        public string DestinationFolderPath { get; set; }

        public string DestinationFileName { get; set; }

        public int GetCameraId()
        {
            return cameraId;
        }

        public void SetCameraId(int cameraId)
        {
            this.cameraId = cameraId;
        }

        public UploadMode GetRecordingType()
        {
            return recordingType;
        }

        public void SetRecordingType(UploadMode mode)
        {
            recordingType = mode;
        }
    }
}
