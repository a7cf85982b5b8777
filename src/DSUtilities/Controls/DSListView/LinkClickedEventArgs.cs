namespace DSUtilities.Controls.DSListView
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A link of a list cell that was clicked, and with which mouse button.
    /// </summary>
    public class LinkClickedEventArgs : EventArgs
    {
        public LinkClickedEventArgs(Link link, MouseButtons mouseButtons)
        {
            Link = link;
            MouseButtons = mouseButtons;
        }

        public Link Link { get; }

        public MouseButtons MouseButtons { get; }
    }
}
