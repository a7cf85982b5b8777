namespace MediaInputDeviceUtilities
{
    /// <summary>An audio or video input device of the system.</summary>
    public class DeviceInfo
    {
        /// <summary>The device's instance id, as its settings store it.</summary>
        public string deviceInstanceId;

        /// <summary>Gets or sets the name shown to the user.</summary>
        public string FriendlyName { get; set; }

        /// <summary>Gets or sets the device's moniker display name.</summary>
        public string DisplayName { get; set; }
    }
}
