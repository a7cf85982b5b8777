namespace ScheduleEx
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Application;
    using ScheduleServices;
    using SecurityMonitorPro;

    /// <summary>
    /// Creates a camera schedule, or edits a copy of one: its name, cameras, actions and time.
    /// On OK the schedule is saved to the schedule service and handed back.
    /// </summary>
    public class CameraScheduleForm : PlainDialog
    {
        private readonly CameraSchedule schedule;

        private readonly bool isNew;

        private readonly TextBox name = new TextBox { Dock = DockStyle.Top };

        private readonly CheckedListBox cameras = new CheckedListBox { Dock = DockStyle.Top, Height = 100, CheckOnClick = true, DisplayMember = "DisplayName" };

        private readonly CheckedListBox actions = new CheckedListBox { Dock = DockStyle.Top, Height = 60, CheckOnClick = true };

        public CameraScheduleForm()
            : this(new Scheduler.Schedule { Name = "Schedule", Triggers = { new ScheduleTrigger { StartDateTime = DateTime.Now.AddMinutes(5), Duration = TimeSpan.FromHours(1), ExpireDateTime = DateTime.Now.AddDays(7) } } }, true)
        {
        }

        public CameraScheduleForm(CameraSchedule scheduleToEdit)
            : this(Copy(scheduleToEdit), false)
        {
        }

        private CameraScheduleForm(CameraSchedule schedule, bool isNew)
            : base(isNew ? "New schedule" : "Schedule - " + schedule.Name, 440, 520)
        {
            this.schedule = schedule;
            this.isNew = isNew;
            if (schedule.Triggers.Count == 0)
            {
                schedule.Triggers.Add(new ScheduleTrigger { StartDateTime = DateTime.Now, Duration = TimeSpan.FromHours(1) });
            }

            var panel = AddBody(new Panel());
            panel.Controls.Add(new PropertyGrid
            {
                SelectedObject = schedule.Triggers[0], Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false,
            });
            panel.Controls.AddRange(new Control[] { actions, new Label { Text = "Actions", Dock = DockStyle.Top, Height = 18 },
                cameras, new Label { Text = "Cameras", Dock = DockStyle.Top, Height = 18 }, name, new Label { Text = "Name", Dock = DockStyle.Top, Height = 18 } });
            name.Text = schedule.Name;
            foreach (var camera in CameraManager.Cameras)
            {
                cameras.Items.Add(camera.Settings, schedule.CameraIds.Contains(camera.Settings.Id));
            }

            foreach (var action in new[] { CameraActions.Monitor, CameraActions.Capture, CameraActions.Broadcast })
            {
                actions.Items.Add(action, schedule.CameraActions.HasFlag(action));
            }

            AddOkCancel();
        }

        /// <summary>The saved schedule after OK; otherwise null.</summary>
        public CameraSchedule GetCameraSchedule() => Result(schedule);

        /// <summary>A copy no list or trigger of which is shared with the original.</summary>
        public static CameraSchedule Copy(CameraSchedule original)
        {
            var copy = new Scheduler.Schedule();
            CopyValues(original, copy);
            copy.CameraIds = original.CameraIds.ToList();
            copy.Triggers = original.Triggers.Select(t => { var c = new ScheduleTrigger(); CopyValues(t, c); return c; }).ToList();
            return copy;
        }

        protected override string ValidateInput()
        {
            if (name.Text.Trim().Length == 0)
            {
                return "Enter the schedule's name.";
            }

            if (cameras.CheckedItems.Count == 0)
            {
                return "Choose at least one camera.";
            }

            if (actions.CheckedItems.Count == 0)
            {
                return "Choose at least one action.";
            }

            var trigger = schedule.Triggers[0];
            if (trigger.Duration <= TimeSpan.Zero)
            {
                return "The actions must run for some time.";
            }

            return trigger.EnableExpireDate && trigger.ExpireDateTime <= trigger.StartDateTime ? "The schedule must expire after it starts." : null;
        }

        protected override void OnAccepted()
        {
            schedule.Name = name.Text.Trim();
            schedule.CameraIds = cameras.CheckedItems.Cast<Cameras.Settings.ICameraSettings>().Select(s => s.Id).ToList();
            schedule.CameraActions = actions.CheckedItems.Cast<CameraActions>().Aggregate(CameraActions.None, (all, a) => all | a);
            ((Scheduler.Schedule)schedule).TaskName = schedule.Name;
            schedule.ProductShortName = Resources2.StringLookup.GetString(55918);
            schedule.ProductLongName = Resources2.StringLookup.GetString(52222);
            if (isNew)
            {
                ScheduleService.GetInstance().AddSchedule(schedule);
            }
            else
            {
                ScheduleService.GetInstance().UpdateCameraSchedule(schedule);
            }
        }
    }
}
