/*
 * Lists the store's media files that still exist on disk, one row per file with the file itself in
 * the row's Tag. Open, Move and Delete act on the selected rows. Moves and deletions go through
 * MoveFiles and DeleteFiles, which change the disk and the store, raise the moved or deleted event
 * and then refill the list. Fill rebuilds the rows from the store each time, so a file missing
 * from disk drops out of view but stays in the store.
 */
namespace MediaAnalyzerCore
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using MetadataStore;
    using SecurityMonitorPro;

    /// <summary>
    /// Lists the recordings and photos of the media metadata store that are still on disk, and
    /// opens, moves and deletes them, telling subscribers which files moved or went.
    /// </summary>
    public class MediaFileMetadataForm : PlainDialog
    {
        private readonly IMetadataStore<MediaFile> store;

        private readonly ListView list = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false };

        private EventHandler<MediaFileMovedEventArgs> mediaFileMoved;

        private EventHandler<MediaFilesDeletedEventArgs> mediaFilesDeleted;

        public MediaFileMetadataForm(IMetadataStore<MediaFile> store)
            : this(store, null)
        {
        }

        /// <summary>Opens the list with the given file selected.</summary>
        public MediaFileMetadataForm(IMetadataStore<MediaFile> store, string fileName)
            : base("Recordings and photos", 640, 420)
        {
            this.store = store;
            MaximizeBox = true;
            AddBody(list);
            // The Folder column is 200 pixels wide and the others 90.
            foreach (var column in new[] { "Name", "Camera", "Type", "Created", "Size (KB)", "Folder" })
            {
                list.Columns.Add(column, column == "Folder" ? 200 : 90);
            }

            list.DoubleClick += (s, e) => OpenSelected();
            // Close is both the accept and the cancel button, so Enter and Esc both close the
            // dialog.
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
            // DialogResult.None keeps the dialog open after these buttons run.
            AddButton("Delete", DialogResult.None, (s, e) => DeleteSelected());
            AddButton("Move...", DialogResult.None, (s, e) => MoveSelected());
            AddButton("Open", DialogResult.None, (s, e) => OpenSelected());
            Fill(fileName);
        }

        public void AddMediaFileMovedHandler(EventHandler<MediaFileMovedEventArgs> handler) => mediaFileMoved += handler;

        public void RemoveMediaFileMovedHandler(EventHandler<MediaFileMovedEventArgs> handler) => mediaFileMoved -= handler;

        public void AddMediaFilesDeletedHandler(EventHandler<MediaFilesDeletedEventArgs> handler) => mediaFilesDeleted += handler;

        public void RemoveMediaFilesDeletedHandler(EventHandler<MediaFilesDeletedEventArgs> handler) => mediaFilesDeleted -= handler;

        /// <summary>The files listed, in list order.</summary>
        public IEnumerable<MediaFile> Files => list.Items.Cast<ListViewItem>().Select(item => (MediaFile)item.Tag);

        /// <summary>Moves files into a folder, records their new place and tells subscribers each move.</summary>
        public void MoveFiles(IEnumerable<MediaFile> files, string folder)
        {
            foreach (var file in files.ToList())
            {
                var source = PathOf(file);
                var target = Path.Combine(folder, file.FileName);
                // If File.Move throws, for example because the target exists, files moved before
                // it stay moved and recorded, but the list is not refilled.
                File.Move(source, target);
                file.FileParentFolder = folder;
                store.AddMetadata(file, true);
                // Subscribers get the old and the new full path of each file.
                mediaFileMoved?.Invoke(this, new MediaFileMovedEventArgs(source, target));
            }

            Fill(null);
        }

        /// <summary>Deletes files from disk and from the store, and tells subscribers which went.</summary>
        public void DeleteFiles(IEnumerable<MediaFile> files)
        {
            var deleted = new List<string>();
            foreach (var file in files.ToList())
            {
                File.Delete(PathOf(file));
                store.RemoveMetadata(file);
                // The record is unchanged by the deletion, so this is still the deleted file's
                // path.
                deleted.Add(PathOf(file));
            }

            // Raised once for the whole batch, even when no file was given.
            mediaFilesDeleted?.Invoke(this, new MediaFilesDeletedEventArgs(deleted));
            Fill(null);
        }

        /// <summary>
        /// A null folder or name counts as empty; folder Rec and name cam1.mp4 give Rec\cam1.mp4.
        /// </summary>
        private static string PathOf(MediaFile file) => Path.Combine(file.FileParentFolder ?? string.Empty, file.FileName ?? string.Empty);

        /// <summary>
        /// ToList copies the selection, so refilling the list during a move or delete leaves it
        /// unchanged.
        /// </summary>
        private IEnumerable<MediaFile> Selected => list.SelectedItems.Cast<ListViewItem>().Select(item => (MediaFile)item.Tag).ToList();

        private void Fill(string fileToSelect)
        {
            list.Items.Clear();
            foreach (var file in store.GetAll().Where(f => File.Exists(PathOf(f))))
            {
                // Sizes are whole kilobytes by integer division: 1500 bytes show as 1.
                var item = new ListViewItem(new[]
                {
                    file.FileName, file.CameraId.ToString(), file.MediaFileType.ToString(), file.FileCreationDateTime.ToString(),
                    (file.FileSize / 1024).ToString(), file.FileParentFolder,
                })
                { Tag = file };
                // Matching by name or by full path ignores case. The refills after a move or
                // delete pass null, which clears the selection.
                item.Selected = fileToSelect != null && (string.Equals(file.FileName, fileToSelect, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(PathOf(file), fileToSelect, StringComparison.OrdinalIgnoreCase));
                list.Items.Add(item);
            }
        }

        private void OpenSelected()
        {
            foreach (var file in Selected)
            {
                try
                {
                    // Each selected file is opened separately; a failure shows a message and the
                    // loop goes on with the next file.
                    Process.Start(PathOf(file));
                }
                catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException || e is FileNotFoundException)
                {
                    MessageBox.Show(this, "Unable to open the file. Please open " + PathOf(file) + " manually.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void MoveSelected()
        {
            var files = Selected;
            // With nothing selected, no folder dialog is shown.
            if (!files.Any())
            {
                return;
            }

            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    MoveFiles(files, dialog.SelectedPath);
                }
            }
        }

        private void DeleteSelected()
        {
            var files = Selected;
            // With nothing selected, no question is asked.
            if (files.Any() && MessageBox.Show(this, "Delete the " + files.Count() + " selected file(s)?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DeleteFiles(files);
            }
        }
    }
}
