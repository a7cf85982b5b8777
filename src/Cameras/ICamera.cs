namespace Cameras
{
    using System;

    /// <summary>A camera: its state, what it does and what it reports.</summary>
    public interface ICamera : ICameraProperties, ICameraMethods, ICameraEvents, IDisposable
    {
    }
}
