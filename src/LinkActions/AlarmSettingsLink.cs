namespace LinkActions
{
    using AppEventLog;
    using AudioLinks;
    using Cameras;

    /// <summary>
    /// The "turn off alarm" link: stops the alarm sound of the player its
    /// <see cref="AudioPlayerLink"/> names, if it still plays.
    /// </summary>
    internal sealed class AlarmSettingsLink : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is AudioPlayerLink;

        public void Execute(CommandArgs e)
        {
            var player = ((AudioPlayerLink)e).Player;
            if (player.State == AudioPlayerState.Playing || player.State == AudioPlayerState.Paused)
                player.StopAudio();
        }
    }
}
