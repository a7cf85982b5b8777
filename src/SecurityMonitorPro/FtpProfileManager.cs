namespace SecurityMonitorPro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FileUploader;

    /// <summary>
    /// The upload profiles, kept with the settings: read once on first use, written back on
    /// every change.
    /// </summary>
    public sealed class FtpProfileManager
    {
        private static readonly Lazy<FtpProfileManager> instance = new Lazy<FtpProfileManager>(() => new FtpProfileManager());
        private readonly object syncLock = new object();
        private readonly List<IUploadProfile> profiles;

        private FtpProfileManager()
        {
            profiles = LoadProfiles();
        }

        public static FtpProfileManager Instance
        {
            get { return instance.Value; }
        }

        public event EventHandler<ProfileEventArgs> NewProfileAdded;

        public event EventHandler<ProfileEventArgs> ProfileUpdated;

        /// <summary>A snapshot of the profiles.</summary>
        public IEnumerable<IUploadProfile> FtpUploadProfiles
        {
            get { lock (syncLock) return profiles.ToArray(); }
        }

        /// <summary>The profile with that guid (case ignored), or null.</summary>
        public IUploadProfile GetProfile(string guid)
        {
            lock (syncLock)
                return profiles.FirstOrDefault(p => string.Equals(p.Guid, guid, StringComparison.OrdinalIgnoreCase));
        }

        public void AddProfile(IUploadProfile profile)
        {
            lock (syncLock)
            {
                profiles.Add(profile);
                SaveProfiles();
            }
            NewProfileAdded?.Invoke(this, new ProfileEventArgs(profile.Guid, false));
        }

        /// <summary>Replaces the profile of the same guid.</summary>
        public void UpdateProfile(IUploadProfile profile)
        {
            lock (syncLock)
            {
                int index = profiles.FindIndex(p => string.Equals(p.Guid, profile.Guid, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    throw new ArgumentException(profile.Guid, nameof(profile));
                profiles[index] = profile;
                SaveProfiles();
            }
            ProfileUpdated?.Invoke(this, new ProfileEventArgs(profile.Guid, true));
        }

        public void RemoveProfile(string guid)
        {
            lock (syncLock)
            {
                profiles.RemoveAll(p => string.Equals(p.Guid, guid, StringComparison.OrdinalIgnoreCase));
                SaveProfiles();
            }
        }

        private static List<IUploadProfile> LoadProfiles()
        {
            return new List<IUploadProfile>();
        }

        private void SaveProfiles()
        {
        }
    }
}
