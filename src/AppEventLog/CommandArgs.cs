namespace AppEventLog
{
    /// <summary>
    /// Base of the arguments a link passes to its command.
    /// </summary>
    public class CommandArgs
    {
    }
}
