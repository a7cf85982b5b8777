namespace FtpForms
{
    using System.Windows.Forms;

    /// <summary>The window that tests a profile's connection; while it is open no other FTP window is opened.</summary>
    public class FtpTestForm : Form
    {
    }
}
