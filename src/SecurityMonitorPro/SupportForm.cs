/*
 * Offers help through one Close button, which answers both Enter and Escape, and two buttons that
 * open web pages through ProductServices.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using DSUtilities;

    /// <summary>Offers the ways to get help: the support forum and technical support.</summary>
    public class SupportForm : PlainDialog
    {
        public SupportForm()
            : base("Support", 420, 150)
        {
            AddMessage("Ask a question in the support forum, or contact technical support.", MessageBoxIcon.Information);
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
            // With DialogResult.None the button gives the dialog no answer, so it stays open after
            // the page opens and both links stay usable.
            AddButton("Technical support", DialogResult.None, (s, e) => ProductServices.Instance.OpenTechnicalSupportWebPage());
            AddButton("Support forum", DialogResult.None, (s, e) => ProductServices.Instance.OpenSupportForumPage());
        }
    }
}
