namespace PreviewLayoutManager
{
    using System.Windows.Forms;

    /// <summary>
    /// A full-screen form kept above the others, so nothing covers what it shows.
    /// </summary>
    public class FullScreenOverlayForm : FullScreenForm
    {
        public FullScreenOverlayForm(Screen screen)
            : base(screen)
        {
            TopMost = true;
        }
    }
}
