namespace FileUploader
{
    using System;

    /// <summary>A file waiting in an upload queue.</summary>
    public interface IFileSpecifications
    {
        Guid Guid { get; }

        string SourceFilePath { get; set; }

        string DestinationFolderPath { get; set; }

        string DestinationFileName { get; set; }

        ActionType ActionType { get; set; }
    }
}
