/*
 * Builds a fixed dialog showing three lines: the product name, the executing assembly's version,
 * and whether the license service reports the copy as registered. It has a single OK button.
 */
namespace SecurityMonitorPro
{
    using System.Reflection;
    using System.Windows.Forms;
    using Licensing;

    /// <summary>Shows the program's name, version and registration state.</summary>
    public class AboutBoxForm : PlainDialog
    {
        public AboutBoxForm()
            : base("About", 400, 170)
        {
            var registered = LicenseService.Instance2().IsRegistered() ? "Registered version" : "Unregistered version";
            AddMessage(string.Join("\n", System.Windows.Forms.Application.ProductName,
                "Version " + Assembly.GetExecutingAssembly().GetName().Version, registered), MessageBoxIcon.Information);
            // The same button is both the accept and the cancel button, so Enter and Escape each
            // close the dialog with OK.
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
