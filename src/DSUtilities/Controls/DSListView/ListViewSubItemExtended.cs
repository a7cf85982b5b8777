/*
 * Pairs a cell's text with the link ranges inside that text.
 */
namespace DSUtilities.Controls.DSListView
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// A list cell whose text holds links.
    /// </summary>
    public class ListViewSubItemExtended : ListViewItem.ListViewSubItem
    {
        public ListViewSubItemExtended(ListViewItem owner, string text, List<Link> links)
            : base(owner, text)
        {
            // A null list becomes an empty one, so code reading Links never sees null.
            Links = links ?? new List<Link>();
        }

        public List<Link> Links { get; }
    }
}
