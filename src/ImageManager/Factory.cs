namespace ImageManager
{
    /// <summary>Creates image persisters.</summary>
    public sealed class Factory
    {
        /// <summary>Gets the factory.</summary>
        public static Factory Instance { get; } = new Factory();

        /// <summary>Creates a persister that writes JPEG files.</summary>
        public ImagePersister CreateImagePersister()
        {
            return new ImagePersister();
        }
    }
}
