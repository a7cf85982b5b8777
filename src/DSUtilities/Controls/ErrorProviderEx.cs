namespace DSUtilities.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The error provider of the settings pages.
    /// </summary>
    public class ErrorProviderEx : ErrorProvider
    {
        public ErrorProviderEx(IContainer container)
            : base(container)
        {
        }
    }
}
