/*
 * Shows an IP address in a read-only text box under a caption, so it can be selected and copied;
 * Close answers Enter and Escape.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;

    /// <summary>Shows this computer's IP address, selectable for copying.</summary>
    public class ViewMyComputerIPForm : PlainDialog
    {
        public ViewMyComputerIPForm(string ipAddress)
            : base("My computer's IP address", 360, 130)
        {
            var panel = AddBody(new Panel { Padding = new Padding(12) });
            panel.Controls.Add(new TextBox { Text = ipAddress, ReadOnly = true, Dock = DockStyle.Top });
            // Both controls dock to the top, and the last one added docks outermost, so this label
            // sits above the text box.
            panel.Controls.Add(new Label { Text = "This computer's IP address on the network:", Dock = DockStyle.Top, Height = 24 });
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
        }
    }
}
