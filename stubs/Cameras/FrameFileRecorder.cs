// Stand-in for the video encoder: a recording is a Motion-JPEG file, the frames written one after
// another as JPEG images.
namespace FrameRecorder
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>Appends frames to one recording file.</summary>
    public sealed class FrameFileRecorder : IDisposable
    {
        /// <summary>Extension of the recording files.</summary>
        public const string Extension = ".mjpeg";

        private readonly FileStream stream;

        /// <summary>Creates the recording file.</summary>
        public FrameFileRecorder(string path)
        {
            Path = path;
            stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.Read);
        }

        /// <summary>Gets the recording file's path.</summary>
        public string Path { get; }

        /// <summary>Appends a frame.</summary>
        public void Write(Image frame)
        {
            frame.Save(stream, ImageFormat.Jpeg);
            stream.Flush();
        }

        /// <summary>Closes the file.</summary>
        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
