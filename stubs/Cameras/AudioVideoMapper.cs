// Stand-in for the DirectShow audio input device enumeration (Windows only): lists the capture
// devices the machine's sound system reports in /proc/asound/pcm (none on a machine without sound).
namespace MediaInputDeviceUtilities
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>Maps the system's audio capture devices.</summary>
    public static class AudioVideoMapper
    {
        private const string PcmList = "/proc/asound/pcm";

        /// <summary>Gets the audio capture devices of the system.</summary>
        public static IList<DeviceInfo> GetSystemAudioDevices()
        {
            var devices = new List<DeviceInfo>();
            if (!File.Exists(PcmList))
                return devices;
            // A line reads "00-00: ALC892 Analog : ALC892 Analog : playback 1 : capture 1".
            foreach (var line in File.ReadAllLines(PcmList))
            {
                if (!line.Contains("capture"))
                    continue;
                var parts = line.Split(':');
                devices.Add(new DeviceInfo { deviceInstanceId = parts[0].Trim(), FriendlyName = parts[1].Trim(), DisplayName = parts[0].Trim() });
            }
            return devices;
        }
    }
}
