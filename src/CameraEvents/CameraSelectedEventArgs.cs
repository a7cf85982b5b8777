namespace CameraEvents
{
    using System;

    /// <summary>Data of a camera selected by the user.</summary>
    public class CameraSelectedEventArgs : EventArgs
    {
        private readonly int cameraId;

        /// <summary>Creates the event data.</summary>
        public CameraSelectedEventArgs(int cameraId)
        {
            this.cameraId = cameraId;
        }

        /// <summary>Gets the id of the selected camera.</summary>
        public int GetCameraId()
        {
            return cameraId;
        }
    }
}
