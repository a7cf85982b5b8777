/*
 * Command that stops the audio alarm on every camera; it can run only while at least one camera's
 * alarm is running.
 */
namespace RecordingSupport
{
    using System.Linq;
    using AppEventLog;
    using Cameras;

    /// <summary>Turns off the audio alarm of every camera.</summary>
    public class AlarmOffAction : ICommand
    {
        /// <inheritdoc/>
        public bool CanExecute(CommandArgs e)
        {
            return Application.CameraManager.Cameras.Any(camera => camera.IsAudioAlarmRunning);
        }

        /// <inheritdoc/>
        public void Execute(CommandArgs e)
        {
            // Loops over an array copy of the camera list rather than the live collection.
            foreach (ICamera camera in Application.CameraManager.Cameras.ToArray())
                camera.StopAudioAlarmAction();
        }
    }
}
