namespace MediaInputDeviceUtilities
{
    /// <summary>Device properties, named as the system reports them.</summary>
    public enum DeviceAttributes
    {
        bstrId
    }
}
