namespace SecurityMonitorPro
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Base of the camera settings dialogs: edits a copy of the settings it is given and, on OK,
    /// writes the copy's values back into them, so callers holding either object see the edit.
    /// </summary>
    public class SettingsDialog<T> : PlainDialog where T : class, ICloneable
    {
        private readonly T original;

        protected SettingsDialog(string title, T settings, params string[] shownProperties)
            : base(title, 460, 420)
        {
            original = settings;
            Copy = (T)settings.Clone();
            Grid = AddGrid(shownProperties.Length == 0 ? (object)Copy : new PropertySubset(Copy, shownProperties));
            AddOkCancel();
        }

        /// <summary>The copy being edited.</summary>
        protected T Copy { get; }

        /// <summary>The grid showing the copy.</summary>
        protected System.Windows.Forms.PropertyGrid Grid { get; }

        /// <summary>The edited copy after OK; otherwise null.</summary>
        protected T Edited => Result(Copy);

        protected override void OnAccepted()
        {
            CopyValues(Copy, original);
        }

        /// <summary>Whether a name can stand at the start of a file name.</summary>
        protected static bool IsValidFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>Whether a path names an existing file.</summary>
        protected static bool IsExistingFile(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0 && File.Exists(path);
        }
    }
}
