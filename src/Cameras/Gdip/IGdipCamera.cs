namespace Cameras.Gdip
{
    /// <summary>A camera whose frames are GDI+ images.</summary>
    public interface IGdipCamera : ICamera
    {
    }
}
