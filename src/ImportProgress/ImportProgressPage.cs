/*
 * Runs the camera import on a background worker once the page is shown. The worker saves the
 * chosen folder to settings, optionally removes every existing camera, adds each listed camera
 * under a unique name, then reports 100 and marks the page completed. Progress and completion are
 * shown through the worker's events, and event log writes are marshalled to the UI thread.
 * RequestCancel stops the work at the next cancellation check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.Localization;
using DSUtilities.Templates.Wizard;
using AppEventLog;
using ImportWizard;
using HiddenStrings;
using PlainCameraLogs;
using LogEntries;
using Application;
using SettingsAccess;

namespace ImportProgress
{
	internal sealed class ImportProgressPage : Page
	{
		private readonly ImportPageData pageData;

		private readonly IPageNavigator navigator;

		private BackgroundWorker worker;

		/// <summary>
		/// Percentage added to the bar for each removed or imported camera, an integer share of
		/// 100.
		/// </summary>
		private int progressStep;

		/// <summary>
		/// True only while RemoveExistingCameras runs; it picks removal or import wording in status
		/// and event log messages.
		/// </summary>
		private bool isRemovingCameras;

		private IContainer components;

		private Label percentLabel;

		private ProgressBar progressBar;

		private Label statusLabel;

		public override IPageNavigator PageNavigator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return navigator;
			}
		}

		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestCancel(bool cancel)
		{
			if (cancel && worker != null)
			{
				worker.CancelAsync();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImportProgressPage(IPageNavigator pageNavigator)
		{
			pageData = new ImportProgressPageData();
			navigator = pageNavigator;
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ValidatePage()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IPageData GetPageData()
		{
			return pageData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPageShown()
		{
			RaisePageStatusChangedEvent(PageStatus.Normal);
			worker = new BackgroundWorker();
			worker.WorkerSupportsCancellation = true;
			worker.WorkerReportsProgress = true;
			worker.DoWork += Worker_DoWork;
			worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
			worker.ProgressChanged += Worker_ProgressChanged;
			worker.RunWorkerAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The worker thread takes the application's current culture, so strings formatted
			// during the work match the UI.
			Thread.CurrentThread.CurrentUICulture = (Thread.CurrentThread.CurrentCulture = LanguageManager.Instance.GetCurrentCultureInfo());
			worker.DoWork -= Worker_DoWork;
			if (worker.CancellationPending)
			{
				return;
			}
			SettingsProvider.GetInstance().GetSettings().ApplicationState.ImportExportFolderLocation = pageData.FileLocation;
			SettingsProvider.GetInstance().Save(SettingsProvider.GetInstance().GetSettings());
			progressStep = pageData.NumberOfCamerasToImport;
			if (pageData.RemovePrevious)
			{
				progressStep += CameraManager.Cameras.Count();
				// Example: 3 cameras to import plus 2 existing gives 5, so each step adds 20; with
				// 3 in total the step is 33 and the bar reaches 99 before the final report. Zero
				// cameras gives a step of 0 and avoids division by zero.
				progressStep = progressStep > 0 ? 100 / progressStep : 0;
				if (worker.CancellationPending)
				{
					return;
				}
				// The removal handler is attached only around the removal loop, so it logs
				// removals made by this import and is detached before importing starts.
				CameraManager.GetInstance().AddCameraRemoved(OnCameraRemoved);
				RemoveExistingCameras();
				CameraManager.GetInstance().RemoveCameraRemoved(OnCameraRemoved);
			}
			else
			{
				progressStep = progressStep > 0 ? 100 / progressStep : 0;
			}
			if (!worker.CancellationPending)
			{
				ImportCameras(pageData.ImportCameraList);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Increment adds the step instead of setting a value, so the bar shows the running
			// total of all reports.
			progressBar.Increment(e.ProgressPercentage);
			percentLabel.Text = string.Format(StringLookup.GetString(82826), progressBar.Value.ToString(CultureInfo.CurrentUICulture));
			if (e.UserState == null)
			{
				return;
			}
			// A string state is the name of the camera being processed; an int state is the final
			// count sent by ImportCameras.
			if (e.UserState is string)
			{
				statusLabel.Text = string.Format(isRemovingCameras ? Strings.RemovingCameraMessage : Strings.ImportingCameraMessage, e.UserState);
			}
			else if (e.UserState is int)
			{
				statusLabel.Text = string.Format(Strings.NumberOfCamerasImportedMessage, e.UserState, pageData.NumberOfCamerasToImport);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Handlers are detached after one run, since each showing of the page builds a new
			// worker. Cancellation ends without marking the page completed.
			worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
			worker.ProgressChanged -= Worker_ProgressChanged;
			// A failure in the background work is shown in the status label and ends the page, so
			// the wizard can be finished.
			if (e.Error != null)
			{
				statusLabel.Text = e.Error.Message;
				RaisePageStatusChangedEvent(PageStatus.Completed);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCameraRemoved(object sender, CameraEventArgs e)
		{
			if (!e.GetRaiseEvent())
			{
				AddEventLogEntry(e.Camera.Settings.DisplayName, e.Camera.Settings.Id, isRemovingCameras);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveExistingCameras()
		{
			isRemovingCameras = true;
			// The cameras are copied first because removing them changes the manager's collection.
			// Both lists are reversed together, so index i names the same camera in each, and
			// removal runs from the last camera to the first.
			List<ICamera> cameras = CameraManager.Cameras.ToList();
			List<int> cameraIds = cameras.Select(camera => camera.Settings.Id).ToList();
			cameraIds.Reverse();
			cameras.Reverse();
			for (int i = 0; i < cameraIds.Count(); i++)
			{
				if (worker.CancellationPending)
				{
					return;
				}
				worker.ReportProgress(progressStep, cameras[i].Settings.DisplayName);
				if (worker.CancellationPending)
				{
					return;
				}
				CameraManager.GetInstance().RemoveCamera(cameraIds[i], false);
			}
			isRemovingCameras = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ImportCameras(List<ICameraSettings> importCameraList)
		{
			// With an empty list the loop is skipped, but the final 100 report and the completed
			// status still happen.
			if (importCameraList.Count != 0)
			{
				foreach (ICameraSettings item in importCameraList)
				{
					if (worker.CancellationPending)
					{
						return;
					}
					// A name already taken by an existing camera is replaced before the camera is
					// added.
					item.DisplayName = GetUniqueCameraName(item.DisplayName);
					CameraManager.NormalizeCameraName(item);
					if (worker.CancellationPending)
					{
						return;
					}
					CameraManager.GetInstance().AddNewCamera(item);
					worker.ReportProgress(progressStep, item.DisplayName);
					if (!isRemovingCameras)
					{
						AddEventLogEntry(item.DisplayName, item.Id, isRemovingCameras);
					}
				}
			}
			// Reporting 100 fills the bar to its maximum even when the integer steps fall short,
			// and the int state switches the status label to the count message.
			worker.ReportProgress(100, pageData.NumberOfCamerasToImport);
			RaisePageStatusChangedEvent(PageStatus.Completed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetUniqueCameraName(string originalCameraName)
		{
			if (!CameraManager.NameExists(originalCameraName))
			{
				return originalCameraName;
			}
			return CameraManager.MakeUniqueName(originalCameraName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddEventLogEntry(object cameraDisplayName, int cameraId, bool removingCameras)
		{
			if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled)
			{
				return;
			}
			// This is called from the worker thread during import and removal, so it reposts
			// itself to the UI thread with the same arguments and returns.
			if (base.InvokeRequired)
			{
				base.BeginInvoke((MethodInvoker)delegate
				{
					AddEventLogEntry(cameraDisplayName, cameraId, removingCameras);
				});
				return;
			}
			string removedMessage = string.Format(CultureInfo.CurrentUICulture, Strings.ImportWizard_EventLogEntry_CameraRemoved, cameraDisplayName);
			string addedMessage = string.Format(CultureInfo.CurrentUICulture, Strings.ImportWizard_EventLogEntry_CameraAdded, cameraDisplayName, pageData.ImportFileName);
			AppEventLog.Factory.Instance.GetEventLog().AddEntry(LogEntryFactory.CreateEntry(removingCameras ? removedMessage : addedMessage, LogEntryType.EventLog, cameraId));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			percentLabel = new System.Windows.Forms.Label();
			progressBar = new System.Windows.Forms.ProgressBar();
			statusLabel = new System.Windows.Forms.Label();
			SuspendLayout();
			percentLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			percentLabel.AutoSize = true;
			percentLabel.Location = new System.Drawing.Point(498, 82);
			percentLabel.Name = StringLookup.GetString(83050);
			percentLabel.Size = new System.Drawing.Size(21, 13);
			percentLabel.TabIndex = 7;
			percentLabel.Text = StringLookup.GetString(84384);
			progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			progressBar.Location = new System.Drawing.Point(38, 81);
			progressBar.Name = StringLookup.GetString(82956);
			progressBar.Size = new System.Drawing.Size(457, 15);
			progressBar.TabIndex = 6;
			statusLabel.AutoSize = true;
			statusLabel.Location = new System.Drawing.Point(35, 63);
			statusLabel.Name = StringLookup.GetString(84392);
			statusLabel.Size = new System.Drawing.Size(0, 13);
			statusLabel.TabIndex = 5;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.Transparent;
			base.Controls.Add(percentLabel);
			base.Controls.Add(progressBar);
			base.Controls.Add(statusLabel);
			base.Name = StringLookup.GetString(84432);
			base.Size = new System.Drawing.Size(607, 313);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
