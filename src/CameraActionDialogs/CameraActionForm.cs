/*
 * Runs a dialog where the user picks another camera, chooses which of its action settings to take
 * over, and on Save writes them into a new settings object exposed as TargetSettings. The camera
 * passed to the constructor is left out of the camera list. Selecting a camera fills the
 * available-actions list, and items already chosen for that camera are drawn in silver; the form
 * treats silver as "already added" and will not let such an item stay selected. Add, Add All and
 * Remove move entries into and out of the selected list. Each row of that list holds the action
 * name, the source camera's display name and, in Tag, that camera's settings Id. The selected list
 * keeps at most one row per action name, so taking the same action from a second camera replaces
 * the earlier row.
 */
using System.Linq;

namespace CameraActionDialogs
{
    internal sealed class CameraActionForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created empty by the factory in the constructor and filled only by OnSaveButtonClick
        /// through CopySetting. Callers read it after the dialog closes.
        /// </summary>
        internal readonly Cameras.Settings.ICameraSettings TargetSettings;
        /// <summary>
        /// Supplies IsVisualStyleOn to ApplyVisualStyle and raises VisualStyleChanged, which the
        /// constructor subscribes to.
        /// </summary>
        private readonly DSUtilities.IWindowsAppearanceMonitor appearanceMonitor;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label selectCameraLabel;
        private System.Windows.Forms.GroupBox cameraSeparator;
        /// <summary>
        /// Single-select list of the other cameras. Each item's Tag holds that camera's settings
        /// object, which handlers cast to CameraSettingsDecor to read Id and to ICameraSettings to
        /// load and copy actions. The settings objects must therefore be CameraSettingsDecor
        /// instances, or those casts throw InvalidCastException.
        /// </summary>
        private DSUtilities.Controls.DSListView.DSListView cameraListView;
        private System.Windows.Forms.ColumnHeader cameraColumnHeader;
        private System.Windows.Forms.Label selectActionsLabel;
        /// <summary>
        /// Holds the action names offered by the selected camera. ForeColor Silver marks a name
        /// that already has a row for that camera; black marks one that can still be added.
        /// </summary>
        private DSUtilities.Controls.DSListView.DSListView availableActionsListView;
        private System.Windows.Forms.ColumnHeader actionsColumnHeader;
        /// <summary>
        /// Each row has the action name in column 0 and the source camera's display name in column
        /// 1. Its Tag is the boxed int Id that OnSaveButtonClick uses to find the source camera
        /// again.
        /// </summary>
        private DSUtilities.Controls.DSListView.DSListView selectedActionsListView;
        private System.Windows.Forms.ColumnHeader selectedActionsColumnHeader;
        private System.Windows.Forms.ColumnHeader eventColumnHeader;
        private System.Windows.Forms.GroupBox actionsSeparator;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button addAllButton;
        private System.Windows.Forms.Button removeButton;
        private DSUtilities.Controls.CommandPanel commandPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label titleLabel;

        /// <summary>
        /// The appearance monitor must exist before ApplyVisualStyle runs, and InitializeComponent
        /// must run before any control is touched. If LoadCameras fails because fewer than two
        /// cameras exist, the constructor returns with empty lists and every button still disabled
        /// from InitializeComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        internal CameraActionForm(Cameras.Settings.ICameraSettings cameraSettings)
        {
            this.appearanceMonitor = DSUtilities.WindowsAppearanceMonitorFactory.Instance.GetWindowsAppearanceMonitor();
            this.InitializeComponent();
            this.TargetSettings = Cameras.Settings.Ex.CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            this.appearanceMonitor.VisualStyleChanged += new System.EventHandler(this.OnVisualStyleChanged);
            this.ApplyVisualStyle();
            // InitializeComponent has already attached this handler, so after this line it is
            // subscribed twice. CameraActionForm_FormClosing detaches one of the two.
            this.availableActionsListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnAvailableActionSelectionChanged);
            if (!this.LoadCameras(cameraSettings))
            {
                return;
            }
            // Selecting the first camera raises ItemSelectionChanged, so OnCameraSelectionChanged
            // loads that camera's actions before the dialog is shown.
            this.cameraListView.Items[0].Selected = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnVisualStyleChanged(object sender, System.EventArgs args)
        {
            this.ApplyVisualStyle();
        }

        /// <summary>
        /// The click is ignored when nothing is selected or when the selected item is silver,
        /// meaning already added for this camera. After AddSelectedAction runs, Save follows
        /// whether the selected list has a selected row, which MarkActionAdded has just set. Both
        /// add buttons then follow whether anything in the available list is still selected after
        /// the selection moved on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAddButtonClick(object sender, System.EventArgs args)
        {
            if (this.availableActionsListView.SelectedItems.Count <= 0 || this.availableActionsListView.SelectedItems[0].ForeColor == System.Drawing.Color.Silver)
            {
                return;
            }
            this.AddSelectedAction();
            this.saveButton.Enabled = this.selectedActionsListView.SelectedItems.Count > 0 || this.selectedActionsListView.SelectedIndices.Count > 0;
            this.addAllButton.Enabled = this.addButton.Enabled = this.availableActionsListView.SelectedItems.Count > 0 || this.availableActionsListView.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Needs a selected row. removeButton is enabled only while selectedActionsListView has
        /// one, through OnSelectedActionsSelectedIndexChanged. The index is read before the row is
        /// removed, because SelectActionAfterRemoval chooses the neighbouring row from it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRemoveButtonClick(object sender, System.EventArgs args)
        {
            int removedIndex = this.selectedActionsListView.SelectedItems[0].Index;
            // IsRemovedAction matches only when the removed row belongs to the currently selected
            // camera. Items loaded for other cameras are not in the list, so there is nothing else
            // to restore.
            foreach (System.Windows.Forms.ListViewItem availableItem in this.availableActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Where(IsRemovedAction))
            {
                // Black clears the silver marker, so the action can be selected and added again.
                // Add All is enabled because at least one item is addable once more.
                availableItem.ForeColor = System.Drawing.Color.Black;
                this.addAllButton.Enabled = true;
            }
            this.selectedActionsListView.Items.Remove(this.selectedActionsListView.SelectedItems[0]);
            this.SelectActionAfterRemoval(removedIndex);
            // Save is enabled only while at least one row remains.
            this.saveButton.Enabled = this.selectedActionsListView.Items.Count > 0;
        }

        /// <summary>
        /// For each available action, this looks for a selected row with the same action name from
        /// any camera. That row is replaced, or a new row is appended if none exists, which keeps
        /// one row per action. Example: with a row "X | Cam A", running Add All on Cam B with five
        /// actions replaces that row with "X | Cam B" and appends four. Every available item ends
        /// up silver, including items that were silver already.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAddAllButtonClick(object sender, System.EventArgs args)
        {
            if (this.cameraListView.SelectedIndices.Count > 0)
            {
                int existingIndex;
                System.Windows.Forms.ListViewItem actionItem;
                foreach (System.Windows.Forms.ListViewItem availableItem in this.availableActionsListView.Items)
                {
                    // A fresh matcher is created per item because Where evaluates lazily against
                    // matcher.availableItem.
                    CameraActionForm.ActionItemMatcher matcher = new CameraActionForm.ActionItemMatcher();
                    existingIndex = -1;
                    matcher.availableItem = availableItem;
                    // When more than one row matches, the loop keeps the index of the last one.
                    foreach (System.Windows.Forms.ListViewItem selectedItem in this.selectedActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Where(matcher.Matches))
                    {
                        existingIndex = selectedItem.Index;
                    }
                    actionItem = new System.Windows.Forms.ListViewItem(availableItem.Text);
                    actionItem.Tag = ((Cameras.Settings.Ex.CameraSettingsDecor)this.cameraListView.SelectedItems[0].Tag).Id;
                    actionItem.SubItems.Add(this.cameraListView.Items[this.cameraListView.SelectedIndices[0]].Text);
                    availableItem.ForeColor = System.Drawing.Color.Silver;
                    this.AddOrReplaceAction(availableItem, actionItem, existingIndex);
                }
            }
            // After the loop every available action is silver. So the first available item is
            // deselected, Add All is turned off, and the first selected row is selected so Save
            // can be enabled.
            this.selectedActionsListView.Items[0].Selected = true;
            this.availableActionsListView.Items[0].Selected = this.addAllButton.Enabled = false;
            // The non-short-circuit | evaluates both counts; either one being positive enables
            // Save.
            this.saveButton.Enabled = this.selectedActionsListView.SelectedItems.Count > 0 | this.selectedActionsListView.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Add follows the available list's selection and Remove follows the selected list's, so
        /// each button needs a selected item in its own list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelectedActionsSelectedIndexChanged(object sender, System.EventArgs args)
        {
            this.addButton.Enabled = this.availableActionsListView.SelectedIndices.Count > 0;
            this.removeButton.Enabled = this.selectedActionsListView.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// When the selected list is empty, Add is enabled outright. Otherwise UpdateAddButtons can
        /// only disable both add buttons and never enables them, so they keep their earlier state
        /// unless every available action is already taken for this camera.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAvailableActionsSelectedIndexChanged(object sender, System.EventArgs args)
        {
            if (this.selectedActionsListView.Items.Count > 0)
            {
                this.UpdateAddButtons();
                return;
            }
            this.addButton.Enabled = true;
        }

        /// <summary>
        /// Keeps silver items unselectable. Any selection of one, whether by mouse, keyboard or
        /// code such as SelectNextAction or SelectAvailableAction, is undone at once, and focus is
        /// removed as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAvailableActionSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs args)
        {
            if (args.Item.ForeColor != System.Drawing.Color.Silver)
            {
                return;
            }
            args.Item.Selected = false;
            args.Item.Focused = false;
        }

        /// <summary>
        /// On selection, LoadActions rebuilds the list with every item black, so
        /// MarkExistingActions must run after it to grey the actions already taken for this camera.
        /// If item 0 is silver, OnAvailableActionSelectionChanged immediately undoes its selection,
        /// and the last line then leaves Add disabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCameraSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs args)
        {
            System.Windows.Forms.ListViewItem cameraItem = this.cameraListView.Items[args.Item.Index];
            // OnCameraSelectionChanged also fires when an item is deselected. A deselection clears
            // the actions list and disables Add All.
            if (cameraItem.Index <= -1)
            {
                return;
            }
            if (args.IsSelected)
            {
                this.LoadActions((Cameras.Settings.ICameraSettings)cameraItem.Tag);
                this.addAllButton.Enabled = true;
                this.MarkExistingActions(cameraItem);
                this.availableActionsListView.Items[0].Selected = true;
            }
            else
            {
                this.availableActionsListView.Items.Clear();
                this.addAllButton.Enabled = false;
            }
            this.addButton.Enabled = this.availableActionsListView.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Save's DialogResult is OK, so a dialog shown with ShowDialog closes after this handler
        /// whether or not anything was copied. For each row, the Tag Id finds the source camera,
        /// and the row's action is copied only if its name is in the available list as currently
        /// loaded. That list belongs to the camera selected at save time. Example: an email row
        /// taken from Cam B is skipped if the selected Cam A has no SMTP server settings, because
        /// LoadActions then leaves the email entry out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSaveButtonClick(object sender, System.EventArgs args)
        {
            if (this.selectedActionsListView.Items.Count <= 0)
            {
                return;
            }
            // Rows are handled in list order. This matters because the general actions entry
            // replaces MonitoringSettings as a whole and overwrites any enable flags that earlier
            // rows copied.
            foreach (System.Windows.Forms.ListViewItem selectedItem in this.selectedActionsListView.Items)
            {
                foreach (System.Windows.Forms.ListViewItem cameraItem in this.cameraListView.Items)
                {
                    // The unboxing cast needs every row Tag to be an int.
                    // CreateSelectedActionItem, AppendAction and OnAddAllButtonClick all store the
                    // Id that way.
                    if ((int)selectedItem.Tag == ((Cameras.Settings.Ex.CameraSettingsDecor)cameraItem.Tag).Id)
                    {
                        CameraActionForm.ActionPairFactory factory = new CameraActionForm.ActionPairFactory();
                        factory.selectedItem = selectedItem;
                        // Pairs every available item with this row's action name. IsMatchingAction
                        // keeps the pairs whose names are equal, and GetAction yields the row's
                        // action name for each one kept.
                        System.Collections.Generic.IEnumerable<ActionSelection<System.Windows.Forms.ListViewItem, string>> pairs = this.availableActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Select(factory.CreatePair);
                        System.Collections.Generic.IEnumerable<ActionSelection<System.Windows.Forms.ListViewItem, string>> matches = pairs.Where(IsMatchingAction);
                        foreach (string action in matches.Select(GetAction))
                        {
                            this.CopySetting((Cameras.Settings.ICameraSettings)cameraItem.Tag, action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches one subscription of the available-list selection handler, the one added in the
        /// constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CameraActionForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs args)
        {
            this.availableActionsListView.ItemSelectionChanged -= new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnAvailableActionSelectionChanged);
        }

        /// <summary>
        /// Returns false when the camera collection is null or has fewer than two cameras.
        /// Otherwise it lists every camera whose settings Id differs from the passed one. Example:
        /// with three cameras and the passed settings matching one of them, two items are listed.
        /// The filter is built before the check and goes unused on the false path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadCameras(Cameras.Settings.ICameraSettings cameraSettings)
        {
            CameraActionForm.CameraMatchFilter filter = new CameraActionForm.CameraMatchFilter();
            filter.settings = cameraSettings;
            if (Application.CameraManager.Cameras == null || Application.CameraManager.Cameras.Count() <= 1)
            {
                return false;
            }
            foreach (System.Windows.Forms.ListViewItem cameraItem in Application.CameraManager.Cameras.Select(CreateCameraPair).Where(filter.IsOtherCamera).Select(GetCameraItem))
            {
                this.cameraListView.Items.Add(cameraItem);
            }
            return true;
        }

        /// <summary>
        /// Adds five entries every time, in a fixed order with the general actions entry first. The
        /// launch-program entry is added only when a program name is set, and the email entry only
        /// when SMTP server settings exist, so the list holds five to seven items. Clearing first
        /// discards all silver marks, which the caller re-applies afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadActions(Cameras.Settings.ICameraSettings settings)
        {
            this.availableActionsListView.Items.Clear();
            this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionActions);
            this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionVideoRecordings);
            this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionTakePhotos);
            this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionAudioAlarm);
            this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionLabels);
            if (!string.IsNullOrEmpty(settings.LaunchProgramSettings.ProgramName))
            {
                this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionLaunchProgram);
            }
            if (settings.EmailSettings.SmtpServerSettings != null)
            {
                this.availableActionsListView.Items.Add(SecurityMonitorPro.StringResource.Strings.CameraActionEmailSettings);
            }
        }

        /// <summary>
        /// On an empty selected list, the new row goes in at index 0. Otherwise the action name is
        /// looked up across all rows regardless of camera: no match appends a row, and a match
        /// replaces that row. Adding an action already taken from another camera therefore changes
        /// its source camera instead of creating a duplicate. Every path greys the added item and
        /// moves the available selection on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddSelectedAction()
        {
            int existingIndex, availableIndex;
            if (this.selectedActionsListView.Items.Count > 0)
            {
                existingIndex = -1;
                // The loop keeps the last matching index. Because of the one-row-per-action rule
                // there is at most one match.
                foreach (System.Windows.Forms.ListViewItem selectedItem in this.selectedActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Where(IsSelectedAction))
                {
                    existingIndex = selectedItem.Index;
                }
                if (existingIndex < 0)
                {
                    this.AppendAction(this.cameraListView.SelectedIndices[0], this.availableActionsListView.SelectedIndices[0]);
                    return;
                }
                this.ReplaceAction(existingIndex);
                return;
            }
            this.selectedActionsListView.Items.Add(this.CreateSelectedActionItem(out availableIndex));
            this.MarkActionAdded(0, availableIndex);
            this.SelectNextAction(availableIndex);
        }

        /// <summary>
        /// Adds a row at the end and greys its source item, then moves the selection to the next
        /// addable item. Example: five items, item 2 selected and just turned silver, item 3 black.
        /// The scan starts at 2, skips it, and returns 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AppendAction(int cameraIndex, int actionIndex)
        {
            System.Windows.Forms.ListViewItem newItem = new System.Windows.Forms.ListViewItem(this.availableActionsListView.Items[actionIndex].Text);
            newItem.SubItems.Add(this.cameraListView.Items[cameraIndex].Text);
            newItem.Tag = ((Cameras.Settings.Ex.CameraSettingsDecor)this.cameraListView.SelectedItems[0].Tag).Id;
            this.selectedActionsListView.Items.Add(newItem);
            this.MarkActionAdded(this.selectedActionsListView.Items.Count - 1, actionIndex);
            // When the selected item is the last one, the scan starts again from 0. Otherwise it
            // starts at the item just greyed, which the scan skips because it is now silver.
            actionIndex = FindNextAvailableIndex(this.availableActionsListView.SelectedItems[0].Index < this.availableActionsListView.Items.Count - 1 ? this.availableActionsListView.SelectedItems[0].Index : 0);
            // The current item is deselected first; otherwise the next item would join it, since
            // the available list allows multiple selection.
            this.availableActionsListView.SelectedItems[0].Selected = false;
            this.SelectAvailableAction(actionIndex);
        }

        /// <summary>
        /// Scans forward from startIndex to the end without wrapping and returns the first
        /// non-silver index. If none is found it returns 0, even when item 0 is silver; the
        /// selection handler then undoes that selection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int FindNextAvailableIndex(int startIndex)
        {
            int result = 0;
            for (int index = startIndex; index < this.availableActionsListView.Items.Count; index++)
            {
                System.Windows.Forms.ListViewItem item = this.availableActionsListView.Items[index];
                if (!(item.ForeColor == System.Drawing.Color.Silver))
                {
                    result = item.Index;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Falls back to item 0 when index is past the end or points at a silver item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectAvailableAction(int index)
        {
            if (index == this.availableActionsListView.Items.Count | this.availableActionsListView.Items[index].ForeColor == System.Drawing.Color.Silver)
            {
                this.availableActionsListView.Items[0].Selected = true;
                return;
            }
            this.availableActionsListView.Items[index].Selected = true;
        }

        /// <summary>
        /// Overwrites the row at index with one built from the current camera and available
        /// selections, dropping the camera the old row held, then greys the item and moves the
        /// selection on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReplaceAction(int index)
        {
            int actionIndex;
            this.selectedActionsListView.Items[index] = this.CreateSelectedActionItem(out actionIndex);
            this.MarkActionAdded(index, actionIndex);
            this.SelectNextAction(actionIndex);
        }

        /// <summary>
        /// Selecting the row raises the selected list's SelectedIndexChanged, which updates Add and
        /// Remove. Greying the item blocks it from being added again for this camera.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MarkActionAdded(int selectedIndex, int actionIndex)
        {
            this.selectedActionsListView.Items[selectedIndex].Selected = true;
            this.availableActionsListView.Items[actionIndex].ForeColor = System.Drawing.Color.Silver;
        }

        /// <summary>
        /// Moves the selection to index + 1, or wraps to item 0 from the last item; with five
        /// items, index 4 leads to item 0. Silver items are not skipped here; the selection handler
        /// undoes any selection of one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectNextAction(int index)
        {
            this.availableActionsListView.Items[index].Selected = false;
            if (index < this.availableActionsListView.Items.Count - 1)
            {
                this.availableActionsListView.Items[index + 1].Selected = true;
                return;
            }
            this.availableActionsListView.Items[0].Selected = true;
        }

        /// <summary>
        /// Reads both the available and the camera selections, so each list needs a selected item.
        /// actionIndex returns the available item's index so callers can grey it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.Windows.Forms.ListViewItem CreateSelectedActionItem(out int actionIndex)
        {
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(this.availableActionsListView.SelectedItems[0].Text);
            actionIndex = this.availableActionsListView.SelectedIndices[0];
            item.SubItems.Add(this.cameraListView.SelectedItems[0].Text);
            item.Tag = ((Cameras.Settings.Ex.CameraSettingsDecor)this.cameraListView.SelectedItems[0].Tag).Id;
            return item;
        }

        /// <summary>
        /// Receives the index of the row just removed, and the counts are taken after removal.
        /// &amp; binds tighter than |, and | binds tighter than &amp;&amp;. Example with three
        /// rows: removing 0 leaves two and selects the new row 0. Removing 2 leaves two with index
        /// equal to the count, so row 1 is selected. Removing the single row of a one-row list
        /// selects nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectActionAfterRemoval(int index)
        {
            if (index == 0 & this.selectedActionsListView.Items.Count > 1 | index == this.selectedActionsListView.Items.Count - 1 | (index > 0 && !(index == this.selectedActionsListView.Items.Count)))
            {
                this.selectedActionsListView.Items[index].Selected = true;
                this.selectedActionsListView.Items[index].Focused = true;
                return;
            }
            if (index == this.selectedActionsListView.Items.Count & this.selectedActionsListView.Items.Count > 1 | this.selectedActionsListView.Items.Count == 1)
            {
                this.selectedActionsListView.Items[index - 1].Selected = true;
                this.selectedActionsListView.Items[index - 1].Focused = true;
            }
        }

        /// <summary>
        /// With no existing row, the new row goes at the end and the source item is deselected. An
        /// existing index replaces that row in place, keeping its position in the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddOrReplaceAction(System.Windows.Forms.ListViewItem availableItem, System.Windows.Forms.ListViewItem actionItem, int existingIndex)
        {
            actionItem.Tag = ((Cameras.Settings.Ex.CameraSettingsDecor)this.cameraListView.SelectedItems[0].Tag).Id;
            if (existingIndex < 0)
            {
                this.selectedActionsListView.Items.Add(actionItem);
                availableItem.Selected = false;
                return;
            }
            this.selectedActionsListView.Items[existingIndex] = actionItem;
        }

        /// <summary>
        /// Compares only against rows of the currently selected camera, because CopyItemMatcher
        /// also checks the camera column.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateAddButtons()
        {
            // matchCount accumulates over the entries checked so far. Once it reaches the number of
            // available items, every action of the selected camera is already added and the add
            // buttons are disabled.
            int matchCount = 0;
            CameraActionForm.CopyItemMatcher matcher;
            foreach (System.Windows.Forms.ListViewItem selectedItem in this.selectedActionsListView.Items)
            {
                matcher = new CameraActionForm.CopyItemMatcher();
                matcher.Owner = this;
                matcher.copyListItem = selectedItem;
                // Example: five available items and four rows for this camera give 4, so the
                // buttons keep their state; a fifth row brings the count to 5 and disables them.
                // Rows from other cameras add 0.
                matchCount += this.availableActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Count(matcher.MatchesAvailable);
                if (matchCount == this.availableActionsListView.Items.Count)
                {
                    this.addButton.Enabled = this.addAllButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Greys each available item that already has a row for cameraItem, matching on action name
        /// and on the row's camera column against cameraItem's text. Nothing happens when the
        /// selected list is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MarkExistingActions(System.Windows.Forms.ListViewItem cameraItem)
        {
            int matchIndex;
            CameraActionForm.CameraItemContext cameraContext = new CameraActionForm.CameraItemContext();
            cameraContext.cameralistItem = cameraItem;
            if (this.selectedActionsListView.Items.Count <= 0)
            {
                return;
            }
            foreach (System.Windows.Forms.ListViewItem selectedItem in this.selectedActionsListView.Items)
            {
                CameraActionForm.ActionItemContext actionContext = new CameraActionForm.ActionItemContext();
                actionContext.CameraContext = cameraContext;
                matchIndex = -1;
                actionContext.selectedItem = selectedItem;
                foreach (System.Windows.Forms.ListViewItem availableItem in this.availableActionsListView.Items.Cast<System.Windows.Forms.ListViewItem>().Where(actionContext.Matches))
                {
                    matchIndex = availableItem.Index;
                    availableItem.ForeColor = System.Drawing.Color.Silver;
                }
                if (matchIndex > -1)
                {
                    // Detaching and then reattaching leaves the number of subscriptions as it was.
                    this.availableActionsListView.ItemSelectionChanged -= new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnAvailableActionSelectionChanged);
                    this.availableActionsListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnAvailableActionSelectionChanged);
                }
            }
        }

        /// <summary>
        /// Each case matches a localized action name, which is not a constant and so needs a when
        /// guard rather than a case label. It copies the matching enable flag into
        /// TargetSettings.MonitoringSettings and replaces the sub-settings object with the source's
        /// Clone result. The general actions entry replaces MonitoringSettings as a whole. A name
        /// that matches no case changes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopySetting(Cameras.Settings.ICameraSettings source, string action)
        {
            switch (action)
            {
                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionAudioAlarm:
                {
                    this.TargetSettings.MonitoringSettings.EnableAudioAlarm = source.MonitoringSettings.EnableAudioAlarm;
                    this.TargetSettings.AudioAlarmSettings = (Cameras.Settings.IAudioAlarmSettings)(source.AudioAlarmSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionVideoRecordings:
                {
                    this.TargetSettings.MonitoringSettings.EnableVideoRecording = source.MonitoringSettings.EnableVideoRecording;
                    this.TargetSettings.RecordingSettings = (Cameras.Settings.IRecordingSettings)(source.RecordingSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionLabels:
                {
                    this.TargetSettings.MonitoringSettings.EnableMotionAreaHighlighting = source.MonitoringSettings.EnableMotionAreaHighlighting;
                    this.TargetSettings.PreviewSettings = (Cameras.Settings.ICameraPreviewSettings)(source.PreviewSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionActions:
                {
                    this.TargetSettings.MonitoringSettings = (Cameras.Settings.IMonitoringSettings)(source.MonitoringSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionTakePhotos:
                {
                    this.TargetSettings.MonitoringSettings.EnableTakePhoto = source.MonitoringSettings.EnableTakePhoto;
                    this.TargetSettings.PhotoSettings = (Cameras.Settings.IPhotoSettings)(source.PhotoSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionEmailSettings:
                {
                    this.TargetSettings.MonitoringSettings.EnableEmailNotification = source.MonitoringSettings.EnableEmailNotification;
                    this.TargetSettings.EmailSettings = (Cameras.Settings.IEmailSettings)(source.EmailSettings.Clone());
                    return;
                }

                case string _ when action == SecurityMonitorPro.StringResource.Strings.CameraActionLaunchProgram:
                {
                    this.TargetSettings.MonitoringSettings.EnableLaunchProgram = source.MonitoringSettings.EnableLaunchProgram;
                    this.TargetSettings.LaunchProgramSettings = (Cameras.Settings.ILaunchProgramSettings)(source.LaunchProgramSettings.Clone());
                    return;
                }
            }
        }

        /// <summary>
        /// Uses a white background and a blue title when visual styles are on, and system control
        /// colors otherwise. Refresh repaints at once, so a style change at runtime shows
        /// immediately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyVisualStyle()
        {
            if (this.appearanceMonitor.IsVisualStyleOn)
            {
                this.BackColor = System.Drawing.Color.White;
                this.commandPanel.BackColor = System.Drawing.SystemColors.Control;
                this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
            }
            else
            {
                this.BackColor = System.Drawing.SystemColors.Control;
                this.commandPanel.BackColor = System.Drawing.SystemColors.Control;
                this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            this.Refresh();
        }

        /// <summary>
        /// Disposes the component container, when one was set, only on an explicit Dispose, then
        /// lets the base form release its controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, places and wires every control. Add, Add All, Remove and Save start disabled
        /// and are enabled only by the handlers above. The Save and Cancel buttons close the dialog
        /// through their DialogResult values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.selectCameraLabel = new System.Windows.Forms.Label();
            this.cameraSeparator = new System.Windows.Forms.GroupBox();
            this.cameraListView = new DSUtilities.Controls.DSListView.DSListView();
            this.cameraColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.selectActionsLabel = new System.Windows.Forms.Label();
            this.availableActionsListView = new DSUtilities.Controls.DSListView.DSListView();
            this.actionsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.selectedActionsListView = new DSUtilities.Controls.DSListView.DSListView();
            this.selectedActionsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.eventColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.actionsSeparator = new System.Windows.Forms.GroupBox();
            this.addButton = new System.Windows.Forms.Button();
            this.addAllButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.commandPanel = new DSUtilities.Controls.CommandPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.titleLabel = new System.Windows.Forms.Label();
            this.commandPanel.SuspendLayout();
            this.SuspendLayout();
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(9, 42);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(437, 26);
            this.descriptionLabel.TabIndex = 8;
            this.descriptionLabel.Text = "Add a custom setting to the recording tasks. The custom settings determines which event is launched when recording of motion detec" +
    "ted video starts.";
            this.selectCameraLabel.AutoSize = true;
            this.selectCameraLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
            this.selectCameraLabel.Location = new System.Drawing.Point(8, 73);
            this.selectCameraLabel.Name = "selectCameraLabel";
            this.selectCameraLabel.Size = new System.Drawing.Size(253, 15);
            this.selectCameraLabel.TabIndex = 9;
            this.selectCameraLabel.Text = "1. Select an available camera to add a custom setting to";
            this.cameraSeparator.Location = new System.Drawing.Point(261, 81);
            this.cameraSeparator.Name = "cameraSeparator";
            this.cameraSeparator.Size = new System.Drawing.Size(187, 3);
            this.cameraSeparator.TabIndex = 10;
            this.cameraSeparator.TabStop = false;
            this.cameraListView.BannerMessage = null;
            this.cameraListView.BannerMessageColor = System.Drawing.Color.Empty;
            this.cameraListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cameraColumnHeader});
            this.cameraListView.FullRowSelect = true;
            this.cameraListView.HideSelection = false;
            this.cameraListView.Location = new System.Drawing.Point(11, 104);
            this.cameraListView.MultiSelect = false;
            this.cameraListView.Name = "cameraListView";
            this.cameraListView.ShowItemToolTips = true;
            this.cameraListView.Size = new System.Drawing.Size(437, 150);
            this.cameraListView.TabIndex = 0;
            this.cameraListView.UseCompatibleStateImageBehavior = false;
            this.cameraListView.View = System.Windows.Forms.View.Details;
            this.cameraListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnCameraSelectionChanged);
            this.cameraColumnHeader.Text = "Cameras";
            this.cameraColumnHeader.Width = 421;
            this.selectActionsLabel.AutoSize = true;
            this.selectActionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
            this.selectActionsLabel.Location = new System.Drawing.Point(8, 261);
            this.selectActionsLabel.Name = "selectActionsLabel";
            this.selectActionsLabel.Size = new System.Drawing.Size(241, 15);
            this.selectActionsLabel.TabIndex = 1;
            this.selectActionsLabel.Text = "2. Select actions to associate with this setting";
            this.availableActionsListView.BannerMessage = null;
            this.availableActionsListView.BannerMessageColor = System.Drawing.Color.Empty;
            this.availableActionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.actionsColumnHeader});
            this.availableActionsListView.FullRowSelect = true;
            this.availableActionsListView.HideSelection = false;
            this.availableActionsListView.Location = new System.Drawing.Point(11, 292);
            this.availableActionsListView.Name = "availableActionsListView";
            this.availableActionsListView.ShowItemToolTips = true;
            this.availableActionsListView.Size = new System.Drawing.Size(114, 151);
            this.availableActionsListView.TabIndex = 1;
            this.availableActionsListView.UseCompatibleStateImageBehavior = false;
            this.availableActionsListView.View = System.Windows.Forms.View.Details;
            this.availableActionsListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnAvailableActionSelectionChanged);
            this.availableActionsListView.SelectedIndexChanged += new System.EventHandler(this.OnAvailableActionsSelectedIndexChanged);
            this.actionsColumnHeader.Text = "Actions";
            this.actionsColumnHeader.Width = 110;
            this.selectedActionsListView.BannerMessage = null;
            this.selectedActionsListView.BannerMessageColor = System.Drawing.Color.Empty;
            this.selectedActionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.selectedActionsColumnHeader,
            this.eventColumnHeader});
            this.selectedActionsListView.FullRowSelect = true;
            this.selectedActionsListView.HideSelection = false;
            this.selectedActionsListView.Location = new System.Drawing.Point(175, 292);
            this.selectedActionsListView.MultiSelect = false;
            this.selectedActionsListView.Name = "selectedActionsListView";
            this.selectedActionsListView.ShowItemToolTips = true;
            this.selectedActionsListView.Size = new System.Drawing.Size(273, 151);
            this.selectedActionsListView.TabIndex = 5;
            this.selectedActionsListView.UseCompatibleStateImageBehavior = false;
            this.selectedActionsListView.View = System.Windows.Forms.View.Details;
            this.selectedActionsListView.SelectedIndexChanged += new System.EventHandler(this.OnSelectedActionsSelectedIndexChanged);
            this.selectedActionsColumnHeader.Text = "Selected Actions";
            this.selectedActionsColumnHeader.Width = 152;
            this.eventColumnHeader.Text = "Event";
            this.eventColumnHeader.Width = 97;
            this.actionsSeparator.Location = new System.Drawing.Point(248, 269);
            this.actionsSeparator.Name = "actionsSeparator";
            this.actionsSeparator.Size = new System.Drawing.Size(200, 3);
            this.actionsSeparator.TabIndex = 11;
            this.actionsSeparator.TabStop = false;
            this.addButton.Enabled = false;
            this.addButton.Location = new System.Drawing.Point(135, 332);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(30, 23);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "->";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            this.addAllButton.Enabled = false;
            this.addAllButton.Location = new System.Drawing.Point(135, 362);
            this.addAllButton.Name = "addAllButton";
            this.addAllButton.Size = new System.Drawing.Size(30, 23);
            this.addAllButton.TabIndex = 3;
            this.addAllButton.Text = "All";
            this.addAllButton.UseVisualStyleBackColor = true;
            this.addAllButton.Click += new System.EventHandler(this.OnAddAllButtonClick);
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(135, 392);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(30, 23);
            this.removeButton.TabIndex = 4;
            this.removeButton.Text = "<-";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            this.commandPanel.Controls.Add(this.cancelButton);
            this.commandPanel.Controls.Add(this.saveButton);
            this.commandPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commandPanel.Location = new System.Drawing.Point(0, 459);
            this.commandPanel.Name = "commandPanel";
            this.commandPanel.Size = new System.Drawing.Size(459, 45);
            this.commandPanel.TabIndex = 12;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(373, 11);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.saveButton.Enabled = false;
            this.saveButton.Location = new System.Drawing.Point(291, 11);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 8;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.OnSaveButtonClick);
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
            this.titleLabel.Location = new System.Drawing.Point(8, 12);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(204, 15);
            this.titleLabel.TabIndex = 79;
            this.titleLabel.Text = "Add a custom setting to the task";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(459, 504);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.commandPanel);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addAllButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.actionsSeparator);
            this.Controls.Add(this.selectedActionsListView);
            this.Controls.Add(this.availableActionsListView);
            this.Controls.Add(this.selectActionsLabel);
            this.Controls.Add(this.cameraListView);
            this.Controls.Add(this.cameraSeparator);
            this.Controls.Add(this.selectCameraLabel);
            this.Controls.Add(this.descriptionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraActionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Custom Setting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CameraActionForm_FormClosing);
            this.commandPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// True when the selected row belongs to the currently selected camera, compared by display
        /// name, and names the same action as item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRemovedAction(System.Windows.Forms.ListViewItem item)
        {
            return this.selectedActionsListView.SelectedItems[0].SubItems[1].Text == this.cameraListView.SelectedItems[0].Text && this.selectedActionsListView.SelectedItems[0].SubItems[0].Text == item.Text;
        }

        /// <summary>
        /// True when the available item's text equals the row's action name, which tells
        /// OnSaveButtonClick the action is offered by the loaded camera.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsMatchingAction(ActionSelection<System.Windows.Forms.ListViewItem, string> pair)
        {
            return pair.action.Equals(pair.availableSettingItem.Text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAction(ActionSelection<System.Windows.Forms.ListViewItem, string> pair)
        {
            return pair.action;
        }

        /// <summary>
        /// Pairs the camera with a new list item whose Tag is the camera's settings, so
        /// CameraMatchFilter can test the camera while only the item reaches the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static CameraListPair<Cameras.ICamera, System.Windows.Forms.ListViewItem> CreateCameraPair(Cameras.ICamera camera)
        {
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(camera.Settings.DisplayName);
            item.Tag = camera.Settings;
            return new CameraListPair<Cameras.ICamera, System.Windows.Forms.ListViewItem>(camera, item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.Windows.Forms.ListViewItem GetCameraItem(CameraListPair<Cameras.ICamera, System.Windows.Forms.ListViewItem> pair)
        {
            return pair.cameraItem;
        }

        /// <summary>
        /// Compares only the action text and ignores the camera column. This is what lets
        /// AddSelectedAction replace a row taken from another camera.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsSelectedAction(System.Windows.Forms.ListViewItem item)
        {
            return item.Text.Equals(this.availableActionsListView.Items[this.availableActionsListView.SelectedIndices[0]].Text);
        }

        /// <summary>
        /// Holds the available item for a Where filter. It matches selected rows by action name
        /// alone, from any camera.
        /// </summary>
        private sealed class ActionItemMatcher
        {
            public System.Windows.Forms.ListViewItem availableItem;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool Matches(System.Windows.Forms.ListViewItem copylistItem)
            {
                return copylistItem.SubItems[0].Text.Equals(this.availableItem.Text);
            }
        }

        /// <summary>
        /// Holds the selected row so Select can pair each available item with that row's action
        /// name.
        /// </summary>
        private sealed class ActionPairFactory
        {
            public System.Windows.Forms.ListViewItem selectedItem;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ActionSelection<System.Windows.Forms.ListViewItem, string> CreatePair(System.Windows.Forms.ListViewItem availableSettingItem)
            {
                return new ActionSelection<System.Windows.Forms.ListViewItem, string>(availableSettingItem, this.selectedItem.SubItems[0].Text);
            }
        }

        /// <summary>
        /// Keeps cameras whose settings Id differs from the settings passed to the constructor.
        /// </summary>
        private sealed class CameraMatchFilter
        {
            public Cameras.Settings.ICameraSettings settings;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsOtherCamera(CameraListPair<Cameras.ICamera, System.Windows.Forms.ListViewItem> pair)
            {
                return !(this.settings.Id == pair.camera.Settings.Id);
            }
        }

        /// <summary>
        /// Matches an available item to the held row by action name, and only if the row's camera
        /// column equals the currently selected camera's text. Owner gives access to
        /// cameraListView, which needs a selected item.
        /// </summary>
        private sealed class CopyItemMatcher
        {
            public System.Windows.Forms.ListViewItem copyListItem;
            public CameraActionForm Owner;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool MatchesAvailable(System.Windows.Forms.ListViewItem availableListValues)
            {
                return this.copyListItem.SubItems[0].Text.Equals(availableListValues.SubItems[0].Text) && this.copyListItem.SubItems[1].Text.Equals(this.Owner.cameraListView.SelectedItems[0].Text);
            }
        }

        /// <summary>
        /// Holds the camera item being marked so that each ActionItemContext can reach it.
        /// </summary>
        private sealed class CameraItemContext
        {
            public System.Windows.Forms.ListViewItem cameralistItem;
        }

        /// <summary>
        /// Matches an available item to the held row by action name and by the row's camera column
        /// against the held camera item's text.
        /// </summary>
        private sealed class ActionItemContext
        {
            public CameraActionForm.CameraItemContext CameraContext;
            public System.Windows.Forms.ListViewItem selectedItem;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool Matches(System.Windows.Forms.ListViewItem availableListValues)
            {
                return this.selectedItem.SubItems[0].Text.Equals(availableListValues.SubItems[0].Text) && this.selectedItem.SubItems[1].Text.Equals(this.CameraContext.cameralistItem.Text);
            }
        }
    }
}
