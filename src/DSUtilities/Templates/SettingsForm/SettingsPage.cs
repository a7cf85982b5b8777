namespace DSUtilities.Templates.SettingsForm
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// One page of a settings form: checks its input and hands back its data.
    /// </summary>
    public class SettingsPage : UserControl
    {
        /// <summary>Raised when the page asks the form to bring it into view (to show an error on it).</summary>
        public event EventHandler SetPageInViewRequested;

        public virtual bool ValidatePage()
        {
            return true;
        }

        public virtual ISettingsPageData GetPageData()
        {
            return null;
        }

        protected void RaiseSetPageInViewRequestedEvent()
        {
            SetPageInViewRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
