// Stand-in for the video encoder's factory: hands out Motion-JPEG file recorders.
namespace FrameRecorder
{
    /// <summary>Creates the recorders the cameras write their recordings with.</summary>
    public sealed class RecorderFactory
    {
        /// <summary>Gets the factory.</summary>
        public static RecorderFactory Instance { get; } = new RecorderFactory();

        /// <summary>Creates a new recording file.</summary>
        public FrameFileRecorder CreateRecorder(string path)
        {
            return new FrameFileRecorder(path);
        }
    }
}
