namespace SecurityMonitorPro
{
    using AppEventLog;

    /// <summary>
    /// Arguments of a link that opens an address, e.g. a camera's broadcasting URL.
    /// </summary>
    internal sealed class OpenUrlAction : CommandArgs
    {
        public OpenUrlAction(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
