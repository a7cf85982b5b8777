namespace Cameras
{
    using System;

    /// <summary>Data of a failed broadcast.</summary>
    public class BroadcastingFailedEventArgs : EventArgs
    {
    }
}
