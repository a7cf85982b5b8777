namespace AppEventLog
{
    /// <summary>
    /// A link inside an entry's text: the range it covers and the command it runs.
    /// </summary>
    public class LinkInfo
    {
        public LinkInfo()
        {
        }

        public LinkInfo(int start, int length, ICommand command, CommandArgs commandArgs)
        {
            Start = start;
            Length = length;
            Command = command;
            CommandArgs = commandArgs;
        }

        /// <summary>
        /// Index of the link text in the entry's text; -1 when the text does not hold it.
        /// </summary>
        public int Start { get; set; }

        public int Length { get; set; }

        public ICommand Command { get; set; }

        public CommandArgs CommandArgs { get; set; }
    }
}
