namespace DSUtilities.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A text box for a network port: digits only, at most five.
    /// </summary>
    public class PortTextBox : TextBox
    {
        public PortTextBox()
        {
            MaxLength = 5;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }
    }
}
