namespace SMPCustomControls
{
    /// <summary>
    /// Image-list keys the custom controls use.
    /// </summary>
    public static class ImageKeys
    {
        /// <summary>The key that names no image, so the control's image index applies.</summary>
        public static string GetEmptyKey()
        {
            return string.Empty;
        }
    }
}
