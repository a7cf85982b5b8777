namespace DSUtilities.Templates.Wizard
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A wizard page. Without a navigator of its own, the wizard moves to the next or previous
    /// page that is not hidden.
    /// </summary>
    public class Page : UserControl, IPage
    {
        /// <summary>Raised, on the page's thread, when the page's work changes state.</summary>
        public event EventHandler<PageStatus> PageStatusChanged;

        public virtual IPageNavigator PageNavigator => null;

        /// <summary>Whether the wizard skips this page.</summary>
        public bool IsHidden { get; private set; }

        public virtual bool ValidatePage()
        {
            return true;
        }

        public virtual IPageData GetPageData()
        {
            return null;
        }

        public void HidePage()
        {
            IsHidden = true;
        }

        /// <summary>Lets the wizard tell the page it is now shown.</summary>
        internal void NotifyShown()
        {
            OnPageShown();
        }

        protected virtual void OnPageShown()
        {
        }

        /// <summary>Raises <see cref="PageStatusChanged"/>; from a worker thread it is posted to the page's thread.</summary>
        protected void RaisePageStatusChangedEvent(PageStatus status)
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action)(() => RaisePageStatusChangedEvent(status)));
                return;
            }

            PageStatusChanged?.Invoke(this, status);
        }
    }
}
