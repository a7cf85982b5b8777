namespace SMPCustomControls
{
    using System.Windows.Forms;

    /// <summary>
    /// The combo box of the program's panels.
    /// </summary>
    public class DSComboBox : ComboBox
    {
    }
}
