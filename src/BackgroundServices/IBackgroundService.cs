namespace BackgroundServices
{
    /// <summary>
    /// A service that works on a timer in the background.
    /// </summary>
    public interface IBackgroundService
    {
        State State { get; }

        void StartService();

        void StopService();
    }
}
