namespace DSUtilities
{
    /// <summary>
    /// What a licence is bought for.
    /// </summary>
    public enum PurchaseOptions
    {
        Cameras
    }
}
