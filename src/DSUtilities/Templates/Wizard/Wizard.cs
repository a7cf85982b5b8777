namespace DSUtilities.Templates.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A form that leads through its pages with Back, Next and Cancel. Next checks the page
    /// first and asks the page's navigator for the next page (without one, the next page not
    /// hidden); after the last page, or once a page reports it completed, Next finishes.
    /// </summary>
    public class Wizard : Form
    {
        private readonly List<Page> pages;

        private readonly Stack<Page> history = new Stack<Page>();

        private readonly Panel pageHost = new Panel { Dock = DockStyle.Fill };

        private readonly Button backButton = new Button { Text = "< Back" };

        private readonly Button nextButton = new Button { Text = "Next >" };

        private Page current;

        private bool completed;

        public Wizard(params Page[] pages)
        {
            this.pages = pages.ToList();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { cancelButton, nextButton, backButton });
            Controls.Add(pageHost);
            Controls.Add(buttons);
            CancelButton = cancelButton;
            backButton.Click += (s, e) => MoveBack();
            nextButton.Click += (s, e) => MoveNext();
            foreach (var page in pages)
            {
                page.PageStatusChanged += OnPageStatusChanged;
            }

            ShowPage(this.pages.FirstOrDefault());
        }

        public event EventHandler CurrentPageChanged;

        public IPage CurrentPage => current;

        /// <summary>The wizard's page of the given type, or null.</summary>
        public IPage GetPage(Type pageType)
        {
            return pages.FirstOrDefault(page => page.GetType() == pageType);
        }

        /// <summary>Goes to the next page, or finishes with OK.</summary>
        public void MoveNext()
        {
            if (current == null || !current.ValidatePage())
            {
                return;
            }

            var next = completed ? null : current.PageNavigator != null
                ? current.PageNavigator.MoveNext() as Page
                : pages.Skip(pages.IndexOf(current) + 1).FirstOrDefault(page => !page.IsHidden);
            if (next == null)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            history.Push(current);
            ShowPage(next);
        }

        /// <summary>Goes back to the page before, unless the page's navigator says there is none.</summary>
        public void MoveBack()
        {
            if (history.Count == 0)
            {
                return;
            }

            var previous = current.PageNavigator != null ? current.PageNavigator.MoveBack() as Page : history.Peek();
            if (previous != null)
            {
                history.Pop();
                ShowPage(previous);
            }
        }

        private void ShowPage(Page page)
        {
            current = page;
            completed = false;
            pageHost.Controls.Clear();
            if (page == null)
            {
                return;
            }

            page.Dock = DockStyle.Fill;
            pageHost.Controls.Add(page);
            backButton.Enabled = history.Count > 0;
            nextButton.Enabled = true;
            nextButton.Text = "Next >";
            page.NotifyShown();
            CurrentPageChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPageStatusChanged(object sender, PageStatus status)
        {
            if (sender != current)
            {
                return;
            }

            completed = status == PageStatus.Completed;
            backButton.Enabled = false;
            nextButton.Enabled = completed;
            nextButton.Text = completed ? "Finish" : "Next >";
        }
    }
}
