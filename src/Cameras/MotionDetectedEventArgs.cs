namespace Cameras
{
    using System;

    /// <summary>Data of detected motion.</summary>
    public class MotionDetectedEventArgs : EventArgs
    {
    }
}
