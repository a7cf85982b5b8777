namespace SecurityMonitorPro
{
    using System;

    /// <summary>An upload profile was added or changed.</summary>
    public sealed class ProfileEventArgs : EventArgs
    {
        public ProfileEventArgs(string profileGuid, bool isProfileUpdated)
        {
            ProfileGuid = profileGuid;
            IsProfileUpdated = isProfileUpdated;
        }

        public string ProfileGuid { get; }

        /// <summary>True when an existing profile was changed, false when a new one was added.</summary>
        public bool IsProfileUpdated { get; }
    }
}
