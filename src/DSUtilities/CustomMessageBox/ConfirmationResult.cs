/*
 * Stores a confirmation answer, the button and the do-not-show-again tick, in the base class's
 * protected state, where the inherited ShowDialog and CheckBoxIsChecked read it back.
 */
namespace DSUtilities.CustomMessageBox
{
    using System.Windows.Forms;

    /// <summary>
    /// The answer of a <see cref="ConfirmationMessageBox"/>, filled in when the box closes.
    /// </summary>
    public class ConfirmationResult : Confirmation.SaveConfirmationResult
    {
        public void SetDialogResult(DialogResult result)
        {
            Result = result;
        }

        public void SetDontShowAgain(bool value)
        {
            DontShowAgain = value;
        }

        /// <summary>
        /// This and the next two getters return the same value, which stays DialogResult.None until
        /// SetDialogResult runs.
        /// </summary>
        public DialogResult ToDialogResult()
        {
            return Result;
        }

        public DialogResult GetResult()
        {
            return Result;
        }

        public DialogResult GetDialogResult()
        {
            return Result;
        }
    }
}
