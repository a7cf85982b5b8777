namespace Confirmation
{
    using System.Windows.Forms;

    /// <summary>
    /// The answer to a confirmation already shown: the button chosen and whether the user ticked
    /// "do not show again".
    /// </summary>
    public class SaveConfirmationResult
    {
        protected DialogResult Result { get; set; } = DialogResult.None;

        protected bool DontShowAgain { get; set; }

        /// <summary>The button the user chose; the dialog is not shown again.</summary>
        public DialogResult ShowDialog()
        {
            return Result;
        }

        public bool CheckBoxIsChecked()
        {
            return DontShowAgain;
        }
    }
}
