namespace SMPCustomControls
{
    using System.Windows.Forms;

    /// <summary>Tells that the system's audio service is not running.</summary>
    internal static class EnableAudioServiceMessagBox
    {
        public static void Show()
        {
            MessageBox.Show("The system's audio service is not running. Start the audio service, then try again.",
                "Audio service stopped", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
