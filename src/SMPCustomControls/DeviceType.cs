namespace SMPCustomControls
{
    /// <summary>
    /// A capture device the system can have disabled.
    /// </summary>
    public enum DeviceType
    {
        Camera,
        Microphone
    }
}
