namespace Cameras.Settings
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Upload of media files to an FTP profile.
    /// </summary>
    public interface IFtpUploadSettings : ICloneable
    {
        string FtpProfileId { get; set; }

        string FtpFolderPath { get; set; }

        UploadAction UploadAction { get; set; }

        bool AfterUploadDeleteLocalFiles { get; set; }

        bool ResizeImage { get; set; }

        Size NewImageSize { get; set; }

        bool IsRenamePhotoFileOptionSelected { get; set; }

        RenamePhotoFileOptions RenamePhotoFileOption { get; set; }

        /// <summary>Base name of a renamed photo.</summary>
        string FileName { get; set; }

        /// <summary>Sequence numbers of renamed photos restart after this one.</summary>
        int MaxSequenceNumber { get; set; }
    }
}
