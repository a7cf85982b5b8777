namespace CameraWindow
{
    using System;

    /// <summary>
    /// A request to show a camera window's camera in a form of its own.
    /// </summary>
    public class DetachedCameraEventArgs : EventArgs
    {
        public DetachedCameraEventArgs(CameraWindow cameraWindow, bool moveToCursorLocation)
        {
            CameraWindow = cameraWindow;
            MoveToCursorLocation = moveToCursorLocation;
        }

        public CameraWindow CameraWindow { get; }

        /// <summary>Whether the new form opens under the mouse pointer (after a drag out).</summary>
        public bool MoveToCursorLocation { get; }
    }
}
