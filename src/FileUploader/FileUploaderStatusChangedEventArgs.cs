namespace FileUploader
{
    using System;

    /// <summary>A profile's uploader began uploading a file or failed to upload it.</summary>
    public sealed class FileUploaderStatusChangedEventArgs : EventArgs
    {
        public FileUploaderStatusChangedEventArgs(FileUploaderStatus newStatus, IFileSpecifications fileSpecifications)
        {
            NewStatus = newStatus;
            FileSpecifications = fileSpecifications;
        }

        public FileUploaderStatus NewStatus { get; }

        public IFileSpecifications FileSpecifications { get; }
    }
}
