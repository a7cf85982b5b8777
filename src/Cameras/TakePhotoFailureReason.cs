namespace Cameras
{
    /// <summary>Why taking a photo failed.</summary>
    public enum TakePhotoFailureReason
    {
        MediaFolderUnavailable,
        MediaFolderPermissionDenied,
        RouteMediaFolderUnavailable,
        NoDiskSpaceForMediaFolder
    }
}
