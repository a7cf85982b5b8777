namespace Cameras
{
    /// <summary>Free-space limits the cameras check their folders against, in bytes.</summary>
    public static class ValidationInformation
    {
        /// <summary>Gets or sets the free space a folder needs before monitoring starts.</summary>
        public static ulong SpaceLimitToCheckDuringMonitoring { get; set; }

        /// <summary>Gets or sets whether low disk space is reported.</summary>
        public static bool EnableLowDiscSpaceNotificationToBeTriggered { get; set; }

        /// <summary>Gets or sets the free space below which recording stops.</summary>
        public static ulong LowDiscSpaceNotificationLowerLimit { get; set; }

        /// <summary>Gets or sets the free space below which low disk space is reported.</summary>
        public static ulong LowDiscSpaceNotificationUpperLimit { get; set; }
    }
}
