/*
 * Stored FTP upload options. Text fields start empty, a resized image defaults to 640 by 480, and
 * renamed photos have a sequence limit of 100 by default. UploadAction and RenamePhotoFileOption
 * start at their zero values.
 */
namespace Cameras.Settings
{
    using System.Drawing;
    using SettingsContract;

    /// <summary>
    /// Upload of media files to an FTP profile.
    /// </summary>
    public class FtpUploadSettings : SettingsBase, IFtpUploadSettings
    {
        public string FtpProfileId { get; set; } = string.Empty;

        public string FtpFolderPath { get; set; } = string.Empty;

        public UploadAction UploadAction { get; set; }

        public bool AfterUploadDeleteLocalFiles { get; set; }

        public bool ResizeImage { get; set; }

        public Size NewImageSize { get; set; } = new Size(640, 480);

        public bool IsRenamePhotoFileOptionSelected { get; set; }

        public RenamePhotoFileOptions RenamePhotoFileOption { get; set; }

        public string FileName { get; set; } = string.Empty;

        public int MaxSequenceNumber { get; set; } = 100;
    }
}
