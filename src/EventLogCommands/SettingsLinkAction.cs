namespace EventLogCommands
{
    /// <summary>
    /// The "enable event logging" link: <see cref="EnableEventLog"/> under the name the main
    /// form uses.
    /// </summary>
    sealed class SettingsLinkAction : EnableEventLog
    {
    }
}
