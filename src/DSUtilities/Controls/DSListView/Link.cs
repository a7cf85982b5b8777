namespace DSUtilities.Controls.DSListView
{
    /// <summary>
    /// A range of a cell's text shown as a link, with the command it runs and that command's data.
    /// </summary>
    public class Link
    {
        public Link(int start, int length, object tag, object linkData)
        {
            Start = start;
            Length = length;
            Tag = tag;
            LinkData = linkData;
        }

        public int Start { get; }

        public int Length { get; }

        public object Tag { get; }

        public object LinkData { get; }
    }
}
