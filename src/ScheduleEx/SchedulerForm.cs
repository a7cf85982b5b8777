namespace ScheduleEx
{
    using System.Linq;
    using System.Windows.Forms;
    using Helpers;
    using ScheduleServices;
    using SecurityMonitorPro;

    /// <summary>Lists the camera schedules and adds, edits and deletes them.</summary>
    public class SchedulerForm : PlainDialog
    {
        private readonly ListView list = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public SchedulerForm()
            : base("Schedules", 560, 340)
        {
            AddBody(list);
            foreach (var column in new[] { "Name", "Starts", "Duration", "Cameras", "Actions", "Last run" })
            {
                list.Columns.Add(column, 90);
            }

            list.DoubleClick += (s, e) => EditSelected();
            AcceptButton = CancelButton = AddButton("Close", DialogResult.OK);
            AddButton("Delete", DialogResult.None, (s, e) => DeleteSelected());
            AddButton("Edit...", DialogResult.None, (s, e) => EditSelected());
            AddButton("New...", DialogResult.None, (s, e) =>
            {
                if (DialogHelper.ShowCameraScheduleDialog(this) != null)
                {
                    Fill();
                }
            });
            Fill();
        }

        private CameraSchedule Selected => list.SelectedItems.Count == 0 ? null : (CameraSchedule)list.SelectedItems[0].Tag;

        private void Fill()
        {
            list.Items.Clear();
            foreach (var schedule in ScheduleService.GetInstance().GetSchedules().Select(entry => entry.GetSchedule()))
            {
                var trigger = schedule.Triggers.FirstOrDefault();
                list.Items.Add(new ListViewItem(new[]
                {
                    schedule.Name, trigger?.StartDateTime.ToString(), trigger?.Duration.ToString(), schedule.CameraIds.Count.ToString(),
                    schedule.CameraActions.ToString(), schedule.LastRunStatus.ToString(),
                })
                { Tag = schedule });
            }
        }

        private void EditSelected()
        {
            if (Selected != null && DialogHelper.EditCameraSchedule(this, Selected) != null)
            {
                Fill();
            }
        }

        private void DeleteSelected()
        {
            var schedule = Selected;
            if (schedule != null && MessageBox.Show(this, "Delete the schedule \"" + schedule.Name + "\"?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ScheduleService.GetInstance().RemoveSchedule(schedule, false, null);
                Fill();
            }
        }
    }
}
