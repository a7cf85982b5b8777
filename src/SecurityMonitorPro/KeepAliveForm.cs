namespace SecurityMonitorPro
{
    using System.Windows.Forms;

    /// <summary>
    /// A form kept for reuse: hiding the program closes it without disposing it.
    /// </summary>
    public class KeepAliveForm : Form
    {
    }
}
