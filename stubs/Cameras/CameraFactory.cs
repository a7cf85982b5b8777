// Stand-in for the camera driver layer: creates a stand-in camera for the capture settings given.
namespace Cameras
{
    using Cameras.Gdip;
    using Cameras.Settings;
    using FrameRecorder;

    /// <summary>Creates cameras.</summary>
    public sealed class CameraFactory
    {
        private readonly RecorderFactory recorderFactory;

        private CameraFactory(RecorderFactory recorderFactory)
        {
            this.recorderFactory = recorderFactory;
        }

        /// <summary>Gets the factory set up by <see cref="InitializeFactory"/>.</summary>
        public static CameraFactory Instance { get; private set; }

        /// <summary>Sets the factory up with the recorders the cameras record with.</summary>
        public static void InitializeFactory(RecorderFactory recorderFactory)
        {
            Instance = new CameraFactory(recorderFactory);
        }

        /// <summary>Creates the camera the settings describe.</summary>
        public ICamera CreateCamera(ICameraSettings settings)
        {
            return new StandInCamera(settings, recorderFactory);
        }
    }
}
