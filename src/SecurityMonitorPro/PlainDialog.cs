namespace SecurityMonitorPro
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Base of the program's plain dialogs: a body above a row of buttons and an error line.
    /// OK runs <see cref="ValidateInput"/> first and keeps the dialog open, with the reason shown,
    /// while the input is invalid.
    /// </summary>
    public class PlainDialog : Form
    {
        private readonly FlowLayoutPanel buttonRow;

        private readonly Label errorLabel;

        protected PlainDialog(string title, int width, int height)
        {
            Text = title;
            ClientSize = new Size(width, height);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            buttonRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            errorLabel = new Label { Dock = DockStyle.Bottom, Height = 20, ForeColor = Color.Firebrick };
            Controls.Add(errorLabel);
            Controls.Add(buttonRow);
        }

        /// <summary>The reason the last OK was refused; empty when none was.</summary>
        public string ErrorText => errorLabel.Text;

        /// <summary>Shows why the input cannot be accepted (empty clears it).</summary>
        protected void ShowError(string text)
        {
            errorLabel.Text = text ?? string.Empty;
        }

        /// <summary>Adds a button to the row (the first added stands rightmost).</summary>
        protected Button AddButton(string text, DialogResult result, EventHandler click = null)
        {
            var button = new Button { Text = text, DialogResult = result, AutoSize = true };
            if (click != null)
            {
                button.Click += click;
            }

            buttonRow.Controls.Add(button);
            return button;
        }

        /// <summary>Adds Cancel and an OK that validates first.</summary>
        protected void AddOkCancel()
        {
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("OK", DialogResult.None, (s, e) => Accept());
        }

        /// <summary>Puts a control in the body, filling what the buttons leave.</summary>
        protected T AddBody<T>(T body) where T : Control
        {
            body.Dock = DockStyle.Fill;
            Controls.Add(body);
            body.BringToFront();
            return body;
        }

        /// <summary>Shows an object's properties for editing.</summary>
        protected PropertyGrid AddGrid(object selected)
        {
            return AddBody(new PropertyGrid { SelectedObject = selected, ToolbarVisible = false, PropertySort = PropertySort.Alphabetical });
        }

        /// <summary>Shows a message with the system icon of its kind.</summary>
        protected void AddMessage(string message, MessageBoxIcon icon)
        {
            var panel = AddBody(new Panel { Padding = new Padding(12) });
            panel.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            var image = IconOf(icon);
            if (image != null)
            {
                panel.Controls.Add(new PictureBox { Image = image.ToBitmap(), Dock = DockStyle.Left, Width = 44, SizeMode = PictureBoxSizeMode.CenterImage });
            }
        }

        /// <summary>Returns null when the input may be accepted, otherwise why not.</summary>
        protected virtual string ValidateInput()
        {
            return null;
        }

        /// <summary>Called once the input is accepted, before the dialog closes with OK.</summary>
        protected virtual void OnAccepted()
        {
        }

        /// <summary>Closes the dialog with OK when the input is valid; otherwise shows why and stays open.</summary>
        public bool Accept()
        {
            var error = ValidateInput();
            ShowError(error);
            if (error != null)
            {
                return false;
            }

            OnAccepted();
            DialogResult = DialogResult.OK;
            return true;
        }

        /// <summary>The edited copy when the dialog closed with OK; otherwise null.</summary>
        protected T Result<T>(T copy) where T : class
        {
            return DialogResult == DialogResult.OK ? copy : null;
        }

        /// <summary>Copies every public read/write property value of one object onto another of the same type.</summary>
        public static void CopyValues(object from, object to)
        {
            foreach (var property in from.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(to, property.GetValue(from, null), null);
            }
        }

        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
