using AppEventLog;
using ApplicationSettings;
using ApplicationSettings.Properties;
using DSControls;
using DSErrorReporter;
using DSUtilities;
using IpCameraSearcher;
using Onvif;
using PreviewLayoutManager;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ThumbnailStripControl;
using Themes;

namespace CameraMonitor
{
	internal sealed partial class MainForm : Form, AuthenticationManager.IAuthenticator, AuthenticationManager.ILockable
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportEventLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.lockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.backupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullscreenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorDemo = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout1MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout2MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout3MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorAfterRefresh = new System.Windows.Forms.ToolStripSeparator();
            this.Layout4MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout62MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout61MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout84MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout9MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout100MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout12MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout140MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout16MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout200MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout24MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout32MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cycleCamerasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorBeforeGeneral = new System.Windows.Forms.ToolStripSeparator();
            this.subscriptionStatusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.supportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorMinimize = new System.Windows.Forms.ToolStripSeparator();
            this.toggleFullScreenMenuItem = new SMPCustomControls.DSToolStripMenuItem();
            this.cameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshCameraViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorLock = new System.Windows.Forms.ToolStripSeparator();
            this.cameraPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cameraSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitoringMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toggleRecordingMenuItem = new SMPCustomControls.DSToolStripMenuItem();
            this.toggleMonitoringMenuItem = new SMPCustomControls.DSToolStripMenuItem();
            this.toggleBroadcastingMenuItem = new SMPCustomControls.DSToolStripMenuItem();
            this.separatorNetwork = new System.Windows.Forms.ToolStripSeparator();
            this.takePhotoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsAddCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorSupport = new System.Windows.Forms.ToolStripSeparator();
            this.schedulerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recordingsAndPhotosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolsSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpContentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorUpdates = new System.Windows.Forms.ToolStripSeparator();
            this.contextDetachItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this.feedbackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextCloseItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextZoomItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorFeedback = new System.Windows.Forms.ToolStripSeparator();
            this.supportForumMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contactSupportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newsletterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorHelpExtra = new System.Windows.Forms.ToolStripSeparator();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.addCameraButton = new System.Windows.Forms.ToolStripButton();
            this.refreshCameraViewButton = new System.Windows.Forms.ToolStripButton();
            this.layoutSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.Layout1AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout2AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout3AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout4AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout62AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout61AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout84AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout9AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout100AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout12AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout140AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout16AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout200AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout24AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Layout32AltMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullScreenButton = new System.Windows.Forms.ToolStripButton();
            this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.aboutButton = new System.Windows.Forms.ToolStripButton();
            this.informationButton = new System.Windows.Forms.ToolStripButton();
            this.supportButton = new System.Windows.Forms.ToolStripButton();
            this.viewSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.schedulerButton = new System.Windows.Forms.ToolStripButton();
            this.subscriptionStatusButton = new System.Windows.Forms.ToolStripButton();
            this.recordingsAndPhotosButton = new System.Windows.Forms.ToolStripButton();
            this.cameraSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.generalSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.videoAndPhotoSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventLogSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.securitySettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.helpContentsButton = new System.Windows.Forms.ToolStripButton();
            this.reportButton = new System.Windows.Forms.ToolStripButton();
            this.muteButton = new System.Windows.Forms.ToolStripButton();
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            this.layoutPanel = new PreviewLayoutManager.ControlLayoutPanel();
            this.previewSplitter = new Themes.DSSplitter();
            this.splitter = new Themes.DSSplitter();
            this.thumbnailStrip = new ThumbnailStripControl.CameraThumbnailStrip();
            this.trayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trayOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trayShowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.trayExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomBar = new EventLogViewer.EventLogPanel();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.trayContextMenu.SuspendLayout();
            base.SuspendLayout();
            this.menuStrip.Items.AddRange(new ToolStripItem[]
			{
				this.fileMenuItem,
				this.viewMenuItem,
				this.cameraMenuItem,
				this.monitoringMenuItem,
				this.toolsMenuItem,
				this.settingsMenuItem
			});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.exportEventLogMenuItem,
				this.clearLogMenuItem,
				this.helpSeparator,
				this.lockMenuItem,
				this.exitSeparator,
				this.backupMenuItem,
				this.fullscreenMenuItem,
				this.separatorDemo,
				this.exitMenuItem
			});
            this.fileMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileMenuItem, "fileToolStripMenuItem");
            resources.ApplyResources(this.exportEventLogMenuItem, "signInToolStripMenuItem");
            this.exportEventLogMenuItem.Name = "signInToolStripMenuItem";
            this.exportEventLogMenuItem.Click += new EventHandler(this.exportEventLogToolStripMenuItem_Click);
            resources.ApplyResources(this.clearLogMenuItem, "signOutToolStripMenuItem");
            this.clearLogMenuItem.Name = "signOutToolStripMenuItem";
            this.clearLogMenuItem.Click += new EventHandler(this.clearEventLogToolStripMenuItem_Click);
            this.helpSeparator.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.helpSeparator, "toolStripMenuItem4");
            this.lockMenuItem.Name = "lockWorkStationToolStripMenuItem";
            resources.ApplyResources(this.lockMenuItem, "lockWorkStationToolStripMenuItem");
            this.lockMenuItem.Click += new EventHandler(this.ToggleLockedStateIfConfirmed);
            this.exitSeparator.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.exitSeparator, "toolStripMenuItem5");
            this.backupMenuItem.Name = "manageUsersToolStripMenuItem";
            resources.ApplyResources(this.backupMenuItem, "manageUsersToolStripMenuItem");
            this.backupMenuItem.Click += new EventHandler(this.backupToolStripMenuItem_Click);
            this.fullscreenMenuItem.Name = "importExportSettingsToolStripMenuItem";
            resources.ApplyResources(this.fullscreenMenuItem, "importExportSettingsToolStripMenuItem");
            this.fullscreenMenuItem.Click += new EventHandler(this.ToolStripMenuItemEnterLicense_Click);
            this.separatorDemo.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.separatorDemo, "toolStripMenuItem6");
            this.exitMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitMenuItem, "exitToolStripMenuItem");
            this.exitMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            this.viewMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.layoutMenuItem,
				this.cycleCamerasMenuItem,
				this.separatorBeforeGeneral,
				this.subscriptionStatusMenuItem,
				this.supportMenuItem,
				this.separatorMinimize,
				this.toggleFullScreenMenuItem
			});
            this.viewMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewMenuItem, "viewToolStripMenuItem");
            this.layoutMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.Layout1MenuItem,
				this.Layout2MenuItem,
				this.Layout3MenuItem,
				this.separatorAfterRefresh,
				this.Layout4MenuItem,
				this.Layout62MenuItem,
				this.Layout61MenuItem,
				this.Layout84MenuItem,
				this.Layout9MenuItem,
				this.Layout100MenuItem,
				this.Layout12MenuItem,
				this.Layout140MenuItem,
				this.Layout16MenuItem,
				this.Layout200MenuItem,
				this.Layout24MenuItem,
				this.Layout32MenuItem
			});
            this.layoutMenuItem.Image = SecurityMonitorPro.Properties.Resources.monitor_16;
            this.layoutMenuItem.Name = "layoutToolStripMenuItem";
            resources.ApplyResources(this.layoutMenuItem, "layoutToolStripMenuItem");
            this.Layout1MenuItem.Checked = true;
            this.Layout1MenuItem.CheckOnClick = true;
            this.Layout1MenuItem.CheckState = CheckState.Checked;
            this.Layout1MenuItem.Name = "autoToolStripMenuItem";
            resources.ApplyResources(this.Layout1MenuItem, "autoToolStripMenuItem");
            this.Layout1MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout2MenuItem.CheckOnClick = true;
            this.Layout2MenuItem.MergeAction = MergeAction.Replace;
            this.Layout2MenuItem.Name = "oneByOneToolStripMenuItem";
            resources.ApplyResources(this.Layout2MenuItem, "oneByOneToolStripMenuItem");
            this.Layout2MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout3MenuItem.CheckOnClick = true;
            this.Layout3MenuItem.Name = "bascisIIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout3MenuItem, "bascisIIxIIToolStripMenuItem");
            this.Layout3MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.separatorAfterRefresh.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.separatorAfterRefresh, "toolStripMenuItem2");
            this.Layout4MenuItem.CheckOnClick = true;
            this.Layout4MenuItem.Name = "threeIIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout4MenuItem, "threeIIxIIToolStripMenuItem");
            this.Layout4MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout62MenuItem.CheckOnClick = true;
            this.Layout62MenuItem.Name = "fourIIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout62MenuItem, "fourIIxIIToolStripMenuItem");
            this.Layout62MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout61MenuItem.Name = "fiveIIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout61MenuItem, "fiveIIxIIToolStripMenuItem");
            this.Layout61MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout84MenuItem.CheckOnClick = true;
            this.Layout84MenuItem.Name = "sixIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout84MenuItem, "sixIxIIToolStripMenuItem");
            this.Layout84MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout9MenuItem.Name = "sevenIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout9MenuItem, "sevenIxIIToolStripMenuItem");
            this.Layout9MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout100MenuItem.CheckOnClick = true;
            this.Layout100MenuItem.Name = "eightIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout100MenuItem, "eightIxIIToolStripMenuItem");
            this.Layout100MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout12MenuItem.CheckOnClick = true;
            this.Layout12MenuItem.Name = "nineIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout12MenuItem, "nineIxIIToolStripMenuItem");
            this.Layout12MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout140MenuItem.CheckOnClick = true;
            this.Layout140MenuItem.Name = "twelveIxIIToolStripMenuItem";
            resources.ApplyResources(this.Layout140MenuItem, "twelveIxIIToolStripMenuItem");
            this.Layout140MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout16MenuItem.CheckOnClick = true;
            this.Layout16MenuItem.MergeAction = MergeAction.Replace;
            this.Layout16MenuItem.Name = "sixteenIxIVToolStripMenuItem";
            resources.ApplyResources(this.Layout16MenuItem, "sixteenIxIVToolStripMenuItem");
            this.Layout16MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout200MenuItem.CheckOnClick = true;
            this.Layout200MenuItem.Name = "twentyioneIxXXIToolStripMenuItem";
            resources.ApplyResources(this.Layout200MenuItem, "twentyioneIxXXIToolStripMenuItem");
            this.Layout200MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout24MenuItem.CheckOnClick = true;
            this.Layout24MenuItem.Name = "thirtysixIxXXXVIToolStripMenuItem";
            resources.ApplyResources(this.Layout24MenuItem, "thirtysixIxXXXVIToolStripMenuItem");
            this.Layout24MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout32MenuItem.CheckOnClick = true;
            this.Layout32MenuItem.Name = "sixtyfourIxLXIVToolStripMenuItem";
            resources.ApplyResources(this.Layout32MenuItem, "sixtyfourIxLXIVToolStripMenuItem");
            this.Layout32MenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.cycleCamerasMenuItem.CheckOnClick = true;
            this.cycleCamerasMenuItem.Name = "multipleLayoutsToolStripMenuItem";
            resources.ApplyResources(this.cycleCamerasMenuItem, "multipleLayoutsToolStripMenuItem");
            this.cycleCamerasMenuItem.Click += new EventHandler(this.OnCycleCamerasClick);
            this.separatorBeforeGeneral.Name = "toolStripMenuItem9";
            resources.ApplyResources(this.separatorBeforeGeneral, "toolStripMenuItem9");
            resources.ApplyResources(this.subscriptionStatusMenuItem, "showNavigationToolStripMenuItem");
            this.subscriptionStatusMenuItem.Name = "showNavigationToolStripMenuItem";
            this.subscriptionStatusMenuItem.Click += new EventHandler(this.OnSubscriptionStatusClick);
            this.supportMenuItem.Name = "showThumbnailToolStripMenuItem";
            resources.ApplyResources(this.supportMenuItem, "showThumbnailToolStripMenuItem");
            this.supportMenuItem.Click += new EventHandler(this.OnSupportClick);
            this.separatorMinimize.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.separatorMinimize, "toolStripMenuItem1");
            this.toggleFullScreenMenuItem.Image = SecurityMonitorPro.Properties.Resources.image_16;
            this.toggleFullScreenMenuItem.Name = "toolStripMenuItem10";
            resources.ApplyResources(this.toggleFullScreenMenuItem, "toolStripMenuItem10");
            this.toggleFullScreenMenuItem.Click += new EventHandler(this.OnToggleFullScreenRequested);
            this.cameraMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.addCameraMenuItem,
				this.refreshCameraViewMenuItem,
				this.removeCameraMenuItem,
				this.separatorLock,
				this.cameraPropertiesMenuItem,
				this.cameraSettingsMenuItem,
				this.editCameraMenuItem
			});
            this.cameraMenuItem.Name = "recordingsToolStripMenuItem";
            resources.ApplyResources(this.cameraMenuItem, "recordingsToolStripMenuItem");
            this.cameraMenuItem.DropDownOpening += new EventHandler(this.UpdateCameraMenuState);
            this.addCameraMenuItem.Image = SecurityMonitorPro.Properties.Resources.Red_Dot_16_x_16;
            this.addCameraMenuItem.Name = "startStopRecordingToolStripMenuItem";
            resources.ApplyResources(this.addCameraMenuItem, "startStopRecordingToolStripMenuItem");
            this.addCameraMenuItem.Click += new EventHandler(this.OnAddCameraMenuClick);
            this.refreshCameraViewMenuItem.Name = "backToNormalModeToolStripMenuItem";
            resources.ApplyResources(this.refreshCameraViewMenuItem, "backToNormalModeToolStripMenuItem");
            this.refreshCameraViewMenuItem.Click += new EventHandler(this.OnRefreshCameraViewClick);
            resources.ApplyResources(this.removeCameraMenuItem, "resetCameraCaptureTimeoutsToolStripMenuItem");
            this.removeCameraMenuItem.Image = SecurityMonitorPro.Properties.Resources.image_3;
            this.removeCameraMenuItem.Name = "resetCameraCaptureTimeoutsToolStripMenuItem";
            this.removeCameraMenuItem.ShortcutKeyDisplayString = "";
            this.removeCameraMenuItem.Click += new EventHandler(this.OnRemoveCameraClick);
            this.separatorLock.Name = "toolStripMenuItem11";
            resources.ApplyResources(this.separatorLock, "toolStripMenuItem11");
            this.cameraPropertiesMenuItem.Name = "twoToolStripMenuItem";
            resources.ApplyResources(this.cameraPropertiesMenuItem, "twoToolStripMenuItem");
            this.cameraPropertiesMenuItem.Click += new EventHandler(this.OnCameraPropertiesClick);
            this.cameraSettingsMenuItem.Name = "threeToolStripMenuItem";
            resources.ApplyResources(this.cameraSettingsMenuItem, "threeToolStripMenuItem");
            this.cameraSettingsMenuItem.Click += new EventHandler(this.OnCameraSettingsClick);
            this.editCameraMenuItem.Name = "eightToolStripMenuItem";
            resources.ApplyResources(this.editCameraMenuItem, "eightToolStripMenuItem");
            this.editCameraMenuItem.Click += new EventHandler(this.OnEditCameraClick);
            this.monitoringMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.toggleRecordingMenuItem,
				this.toggleMonitoringMenuItem,
				this.toggleBroadcastingMenuItem,
				this.separatorNetwork,
				this.takePhotoMenuItem
			});
            this.monitoringMenuItem.Name = "monitoringToolStripMenuItem";
            resources.ApplyResources(this.monitoringMenuItem, "monitoringToolStripMenuItem");
            this.toggleRecordingMenuItem.Image = SecurityMonitorPro.Properties.Resources.flag_green_16;
            this.toggleRecordingMenuItem.Name = "startToolStripMenuItem";
            resources.ApplyResources(this.toggleRecordingMenuItem, "startToolStripMenuItem");
            this.toggleRecordingMenuItem.Click += new EventHandler(this.OnToggleRecordingClick);
            this.toggleMonitoringMenuItem.Image = SecurityMonitorPro.Properties.Resources.CameraDisconnect;
            this.toggleMonitoringMenuItem.Name = "stopToolStripMenuItem";
            resources.ApplyResources(this.toggleMonitoringMenuItem, "stopToolStripMenuItem");
            this.toggleMonitoringMenuItem.Click += new EventHandler(this.OnToggleMonitoringClick);
            this.toggleBroadcastingMenuItem.Image = SecurityMonitorPro.Properties.Resources.RestartCamera;
            this.toggleBroadcastingMenuItem.Name = "restartToolStripMenuItem";
            resources.ApplyResources(this.toggleBroadcastingMenuItem, "restartToolStripMenuItem");
            this.toggleBroadcastingMenuItem.Click += new EventHandler(this.OnToggleBroadcastingClick);
            this.separatorNetwork.Name = "toolStripMenuItem12";
            resources.ApplyResources(this.separatorNetwork, "toolStripMenuItem12");
            this.takePhotoMenuItem.Name = "applicationLoggingToolStripMenuItem";
            resources.ApplyResources(this.takePhotoMenuItem, "applicationLoggingToolStripMenuItem");
            this.takePhotoMenuItem.Click += new EventHandler(this.OnTakePhotoClick);
            this.toolsMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.toolsAddCameraMenuItem,
				this.separatorSupport,
				this.schedulerMenuItem,
				this.recordingsAndPhotosMenuItem,
				this.contextSeparator,
				this.toolsSettingsMenuItem
			});
            this.toolsMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsMenuItem, "toolsToolStripMenuItem");
            this.toolsAddCameraMenuItem.Name = "tilesViewerToolStripMenuItem";
            resources.ApplyResources(this.toolsAddCameraMenuItem, "tilesViewerToolStripMenuItem");
            this.toolsAddCameraMenuItem.Click += new EventHandler(this.OnAddCameraClick);
            this.separatorSupport.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.separatorSupport, "toolStripMenuItem7");
            this.schedulerMenuItem.Image = SecurityMonitorPro.Properties.Resources.image_11;
            this.schedulerMenuItem.Name = "calculatorToolStripMenuItem";
            resources.ApplyResources(this.schedulerMenuItem, "calculatorToolStripMenuItem");
            this.schedulerMenuItem.Click += new EventHandler(this.OnSchedulerClick);
            this.recordingsAndPhotosMenuItem.Image = SecurityMonitorPro.Properties.Resources.image_15;
            this.recordingsAndPhotosMenuItem.Name = "findLocalISPToolStripMenuItem";
            resources.ApplyResources(this.recordingsAndPhotosMenuItem, "findLocalISPToolStripMenuItem");
            this.recordingsAndPhotosMenuItem.Click += new EventHandler(this.OnRecordingsAndPhotosClick);
            this.contextSeparator.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.contextSeparator, "toolStripMenuItem8");
            this.toolsSettingsMenuItem.Image = SecurityMonitorPro.Properties.Resources.image_18;
            this.toolsSettingsMenuItem.Name = "sendDiagnosticsToolStripMenuItem";
            resources.ApplyResources(this.toolsSettingsMenuItem, "sendDiagnosticsToolStripMenuItem");
            this.toolsSettingsMenuItem.Click += new EventHandler(this.OnSettingsClick);
            this.settingsMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.helpContentsMenuItem,
				this.separatorUpdates,
				this.contextDetachItem,
				this.contextOpenItem,
				this.feedbackMenuItem,
				this.contextCloseItem,
				this.contextZoomItem,
				this.separatorFeedback,
				this.supportForumMenuItem,
				this.contactSupportMenuItem,
				this.newsletterMenuItem,
				this.checkForUpdatesMenuItem,
				this.separatorHelpExtra,
				this.aboutMenuItem
			});
            this.settingsMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.settingsMenuItem, "helpToolStripMenuItem");
            this.helpContentsMenuItem.Image = SecurityMonitorPro.Properties.Resources.contents;
            this.helpContentsMenuItem.Name = "contentsToolStripMenuItem";
            resources.ApplyResources(this.helpContentsMenuItem, "contentsToolStripMenuItem");
            this.helpContentsMenuItem.Click += new EventHandler(this.ToolStripMenuItemHelpContents_Click);
            this.separatorUpdates.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.separatorUpdates, "toolStripMenuItem3");
            this.contextDetachItem.Image = SecurityMonitorPro.Properties.Resources.Website;
            this.contextDetachItem.Name = "helpFeaturesToolStripMenuItem";
            resources.ApplyResources(this.contextDetachItem, "helpFeaturesToolStripMenuItem");
            this.contextDetachItem.Click += new EventHandler(this.ToolStripMenuItemPurchase_Click);
            this.contextOpenItem.Image = SecurityMonitorPro.Properties.Resources.Website;
            this.contextOpenItem.Name = "helpVideoTutorialsToolStripMenuItem";
            resources.ApplyResources(this.contextOpenItem, "helpVideoTutorialsToolStripMenuItem");
            this.contextOpenItem.Click += new EventHandler(this.ToolStripMenuItemPurchaseAdditionalLicense_Click);
            this.feedbackMenuItem.Image = SecurityMonitorPro.Properties.Resources.get_help;
            this.feedbackMenuItem.Name = "helpOnlineToolStripMenuItem";
            resources.ApplyResources(this.feedbackMenuItem, "helpOnlineToolStripMenuItem");
            this.feedbackMenuItem.Click += new EventHandler(this.ToolStripMenuItemActivateLicense_Click);
            this.contextCloseItem.Name = "userForumsToolStripMenuItem";
            resources.ApplyResources(this.contextCloseItem, "userForumsToolStripMenuItem");
            this.contextCloseItem.Click += new EventHandler(this.termsToolStripMenuItem_Click);
            this.contextZoomItem.Name = "sendEmailToSupportToolStripMenuItem";
            resources.ApplyResources(this.contextZoomItem, "sendEmailToSupportToolStripMenuItem");
            this.contextZoomItem.Click += new EventHandler(this.ToolStripMenuItemPricingForNewPC_Click);
            this.separatorFeedback.Name = "toolStripMenuItem14";
            resources.ApplyResources(this.separatorFeedback, "toolStripMenuItem14");
            this.supportForumMenuItem.Name = "checkLicenseKeyToolStripMenuItem";
            resources.ApplyResources(this.supportForumMenuItem, "checkLicenseKeyToolStripMenuItem");
            this.supportForumMenuItem.Click += new EventHandler(this.ToolStripMenuItemOpenSupportForum_Click);
            this.contactSupportMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            resources.ApplyResources(this.contactSupportMenuItem, "checkForUpdatesToolStripMenuItem");
            this.contactSupportMenuItem.Click += new EventHandler(this.ToolStripMenuItemContactTechnicalSupport_Click);
            this.newsletterMenuItem.Name = "viewLatestVersionChangesToolStripMenuItem";
            resources.ApplyResources(this.newsletterMenuItem, "viewLatestVersionChangesToolStripMenuItem");
            this.newsletterMenuItem.Click += new EventHandler(this.ToolStripMenuItemSubscribeForNewsLetter_Click);
            this.checkForUpdatesMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.checkForUpdatesMenuItem, "aboutToolStripMenuItem");
            this.checkForUpdatesMenuItem.Click += new EventHandler(this.ToolStripMenuItemCheckForUpdates_Click);
            this.separatorHelpExtra.Name = "toolStripMenuItem15";
            resources.ApplyResources(this.separatorHelpExtra, "toolStripMenuItem15");
            this.aboutMenuItem.Name = "dropDispListToolStripMenuItem";
            resources.ApplyResources(this.aboutMenuItem, "dropDispListToolStripMenuItem");
            this.aboutMenuItem.Click += new EventHandler(this.ToolStripMenuItemAbout_Click);
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new Size(32, 32);
            this.toolStrip.Items.AddRange(new ToolStripItem[]
			{
				this.addCameraButton,
				this.refreshCameraViewButton,
				this.layoutSplitButton,
				this.fullScreenButton,
				this.fileSeparator,
				this.aboutButton,
				this.informationButton,
				this.supportButton,
				this.viewSeparator,
				this.schedulerButton,
				this.subscriptionStatusButton,
				this.recordingsAndPhotosButton,
				this.cameraSeparator,
				this.toolbarSplitButton,
				this.toolsSeparator,
				this.helpContentsButton,
				this.reportButton,
				this.muteButton
			});
            resources.ApplyResources(this.toolStrip, "tltToolStrip");
            this.toolStrip.Name = "tltToolStrip";
            this.addCameraButton.Image = SecurityMonitorPro.Properties.Resources._0aab;
            resources.ApplyResources(this.addCameraButton, "firstPageToolButton");
            this.addCameraButton.Name = "firstPageToolButton";
            this.addCameraButton.Click += new EventHandler(this.OnAddCameraToolClick);
            this.refreshCameraViewButton.Image = SecurityMonitorPro.Properties.Resources._5a842c9fd64435089ef166ec1c9305612792b216;
            resources.ApplyResources(this.refreshCameraViewButton, "prevPageToolButton");
            this.refreshCameraViewButton.Name = "prevPageToolButton";
            this.refreshCameraViewButton.Click += new EventHandler(this.OnRefreshCameraViewToolClick);
            this.layoutSplitButton.AccessibleRole = AccessibleRole.SplitButton;
            this.layoutSplitButton.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.Layout1AltMenuItem,
				this.Layout2AltMenuItem,
				this.Layout3AltMenuItem,
				this.Layout4AltMenuItem,
				this.Layout62AltMenuItem,
				this.Layout61AltMenuItem,
				this.Layout84AltMenuItem,
				this.Layout9AltMenuItem,
				this.Layout100AltMenuItem,
				this.Layout12AltMenuItem,
				this.Layout140AltMenuItem,
				this.Layout16AltMenuItem,
				this.Layout200AltMenuItem,
				this.Layout24AltMenuItem,
				this.Layout32AltMenuItem
			});
            this.layoutSplitButton.Image = SecurityMonitorPro.Properties.Resources.bullet_go;
            resources.ApplyResources(this.layoutSplitButton, "autoToolStripButton");
            this.layoutSplitButton.Name = "autoToolStripButton";
            this.layoutSplitButton.ButtonClick += new EventHandler(this.OnNextLayoutClick);
            this.Layout1AltMenuItem.Checked = true;
            this.Layout1AltMenuItem.CheckState = CheckState.Checked;
            this.Layout1AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutAuto;
            resources.ApplyResources(this.Layout1AltMenuItem, "toolAuto");
            this.Layout1AltMenuItem.Name = "toolAuto";
            this.Layout1AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout2AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutOneOne;
            resources.ApplyResources(this.Layout2AltMenuItem, "toolOne");
            this.Layout2AltMenuItem.Name = "toolOne";
            this.Layout2AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout3AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutTwoTwo;
            resources.ApplyResources(this.Layout3AltMenuItem, "toolFour");
            this.Layout3AltMenuItem.Name = "toolFour";
            this.Layout3AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout4AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutThreeThree;
            resources.ApplyResources(this.Layout4AltMenuItem, "toolNine");
            this.Layout4AltMenuItem.Name = "toolNine";
            this.Layout4AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout62AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutFourFour;
            resources.ApplyResources(this.Layout62AltMenuItem, "toolSixteen");
            this.Layout62AltMenuItem.Name = "toolSixteen";
            this.Layout62AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout61AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutFiveFive;
            resources.ApplyResources(this.Layout61AltMenuItem, "toolFive");
            this.Layout61AltMenuItem.Name = "toolFive";
            this.Layout61AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout84AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutPip;
            resources.ApplyResources(this.Layout84AltMenuItem, "toolPictureInPicture");
            this.Layout84AltMenuItem.Name = "toolPictureInPicture";
            this.Layout84AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout9AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutBasicsOneTwo;
            resources.ApplyResources(this.Layout9AltMenuItem, "toolBasicsOneTwo");
            this.Layout9AltMenuItem.Name = "toolBasicsOneTwo";
            this.Layout9AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout100AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutOneThreeFour;
            resources.ApplyResources(this.Layout100AltMenuItem, "toolThree");
            this.Layout100AltMenuItem.Name = "toolThree";
            this.Layout100AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout12AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutOneSix;
            resources.ApplyResources(this.Layout12AltMenuItem, "toolSeven");
            this.Layout12AltMenuItem.Name = "toolSeven";
            this.Layout12AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout140AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layoutOne2LargeSix;
            resources.ApplyResources(this.Layout140AltMenuItem, "toolEight");
            this.Layout140AltMenuItem.Name = "toolEight";
            this.Layout140AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout16AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layout_eight;
            resources.ApplyResources(this.Layout16AltMenuItem, "toolEleven");
            this.Layout16AltMenuItem.Name = "toolEleven";
            this.Layout16AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout200AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layout_twelve;
            resources.ApplyResources(this.Layout200AltMenuItem, "toolTwelve");
            this.Layout200AltMenuItem.Name = "toolTwelve";
            this.Layout200AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout24AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layout_fifteen;
            resources.ApplyResources(this.Layout24AltMenuItem, "toolFifteen");
            this.Layout24AltMenuItem.Name = "toolFifteen";
            this.Layout24AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.Layout32AltMenuItem.Image = SecurityMonitorPro.Properties.Resources.layout_twentyfour;
            resources.ApplyResources(this.Layout32AltMenuItem, "toolThirtysix");
            this.Layout32AltMenuItem.Name = "toolThirtysix";
            this.Layout32AltMenuItem.Click += new EventHandler(this.OnLayoutMenuItemClick);
            this.fullScreenButton.Image = SecurityMonitorPro.Properties.Resources._5acc0c4322c4f4a17421fc8c322f966ebcd325e8;
            resources.ApplyResources(this.fullScreenButton, "nextPageToolButton");
            this.fullScreenButton.Name = "nextPageToolButton";
            this.fullScreenButton.Click += new EventHandler(this.OnFullScreenToolClick);
            this.fileSeparator.Name = "toolStripSeparator14";
            resources.ApplyResources(this.fileSeparator, "toolStripSeparator14");
            this.aboutButton.Image = SecurityMonitorPro.Properties.Resources.start;
            resources.ApplyResources(this.aboutButton, "startRecordingToolButton");
            this.aboutButton.Name = "startRecordingToolButton";
            this.aboutButton.Click += new EventHandler(this.OnAboutToolClick);
            this.informationButton.Image = SecurityMonitorPro.Properties.Resources.lock_2;
            resources.ApplyResources(this.informationButton, "lockToolButton");
            this.informationButton.Name = "lockToolButton";
            this.informationButton.Click += new EventHandler(this.OnInformationToolClick);
            this.supportButton.Image = SecurityMonitorPro.Properties.Resources.CalculatorIcon;
            resources.ApplyResources(this.supportButton, "calculatorToolButton");
            this.supportButton.Name = "calculatorToolButton";
            this.supportButton.Click += new EventHandler(this.OnSupportToolClick);
            this.viewSeparator.Name = "toolStripSeparator15";
            resources.ApplyResources(this.viewSeparator, "toolStripSeparator15");
            this.schedulerButton.Image = SecurityMonitorPro.Properties.Resources.find;
            resources.ApplyResources(this.schedulerButton, "findNetworkCamerasToolButton");
            this.schedulerButton.Name = "findNetworkCamerasToolButton";
            this.schedulerButton.Click += new EventHandler(this.OnSchedulerToolClick);
            this.subscriptionStatusButton.Image = SecurityMonitorPro.Properties.Resources.music;
            resources.ApplyResources(this.subscriptionStatusButton, "selectAudioDeviceToolButton");
            this.subscriptionStatusButton.Name = "selectAudioDeviceToolButton";
            this.subscriptionStatusButton.Click += new EventHandler(this.OnSubscriptionStatusToolClick);
            this.recordingsAndPhotosButton.Image = SecurityMonitorPro.Properties.Resources.document_find;
            resources.ApplyResources(this.recordingsAndPhotosButton, "openRecordingsToolButton");
            this.recordingsAndPhotosButton.Name = "openRecordingsToolButton";
            this.recordingsAndPhotosButton.Click += new EventHandler(this.OnRecordingsAndPhotosToolClick);
            this.cameraSeparator.Name = "toolStripSeparator16";
            resources.ApplyResources(this.cameraSeparator, "toolStripSeparator16");
            this.toolbarSplitButton.AccessibleRole = AccessibleRole.SplitButton;
            this.toolbarSplitButton.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.generalSettingsMenuItem,
				this.videoAndPhotoSettingsMenuItem,
				this.eventLogSettingsMenuItem,
				this.securitySettingsMenuItem,
				this.advancedSettingsMenuItem
			});
            this.toolbarSplitButton.Image = SecurityMonitorPro.Properties.Resources.View_Full_Screen;
            resources.ApplyResources(this.toolbarSplitButton, "showPanelsToolButton");
            this.toolbarSplitButton.Name = "showPanelsToolButton";
            this.toolbarSplitButton.ButtonClick += new EventHandler(this.OnSettingsToolClick);
            this.generalSettingsMenuItem.Name = "showThumbnailStripToolStripMenuItem";
            resources.ApplyResources(this.generalSettingsMenuItem, "showThumbnailStripToolStripMenuItem");
            this.generalSettingsMenuItem.Click += new EventHandler(this.OnGeneralSettingsClick);
            this.videoAndPhotoSettingsMenuItem.Name = "showNavigationToolStripMenuItem1";
            resources.ApplyResources(this.videoAndPhotoSettingsMenuItem, "showNavigationToolStripMenuItem1");
            this.videoAndPhotoSettingsMenuItem.Click += new EventHandler(this.VideoAndPhotoSettingsMenu_Click);
            this.eventLogSettingsMenuItem.Name = "showToolStripMenuItem";
            resources.ApplyResources(this.eventLogSettingsMenuItem, "showToolStripMenuItem");
            this.eventLogSettingsMenuItem.Click += new EventHandler(this.EventLogSettingsMenu_Click);
            this.securitySettingsMenuItem.Name = "showStatusBarToolStripMenuItem";
            resources.ApplyResources(this.securitySettingsMenuItem, "showStatusBarToolStripMenuItem");
            this.securitySettingsMenuItem.Click += new EventHandler(this.SecuritySettingsMenu_Click);
            this.advancedSettingsMenuItem.Name = "showLogToolStripMenuItem";
            resources.ApplyResources(this.advancedSettingsMenuItem, "showLogToolStripMenuItem");
            this.advancedSettingsMenuItem.Click += new EventHandler(this.OnAdvancedSettingsClick);
            this.toolsSeparator.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolsSeparator, "toolStripSeparator17");
            this.helpContentsButton.Image = SecurityMonitorPro.Properties.Resources.send;
            resources.ApplyResources(this.helpContentsButton, "settingsToolButton");
            this.helpContentsButton.Name = "settingsToolButton";
            this.helpContentsButton.Click += new EventHandler(this.OnHelpContentsToolClick);
            this.reportButton.Image = SecurityMonitorPro.Properties.Resources.Help;
            resources.ApplyResources(this.reportButton, "helpToolButton");
            this.reportButton.Name = "helpToolButton";
            this.reportButton.Click += new EventHandler(this.OnPurchaseToolClick);
            this.muteButton.Image = SecurityMonitorPro.Properties.Resources.Shut_Down;
            resources.ApplyResources(this.muteButton, "exitToolButton");
            this.muteButton.Name = "exitToolButton";
            this.muteButton.Click += new EventHandler(this.OnActivateLicenseToolClick);
            this.iconList.Images.Add(new Bitmap(16, 16)); // blank placeholder for the list's only image
            this.iconList.TransparentColor = Color.Transparent;
            this.iconList.Images.SetKeyName(0, "eye.png");
            this.layoutPanel.AllowDrop = true;
            resources.ApplyResources(this.layoutPanel, "cameraPreviewLayout");
            this.layoutPanel.BackColor = Color.Black;
            this.layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            this.layoutPanel.CurrentPageNumber = 1;
            this.layoutPanel.CycleCameraTimeSpan = 100;
            this.layoutPanel.DisableNavigation = false;
            this.layoutPanel.FullScreenModeFill = Color.Black;
            this.layoutPanel.Name = "cameraPreviewLayout";
            this.layoutPanel.NormalModeFill = Color.Black;
            this.layoutPanel.PlmMode = PlmMode.Normal;
            this.layoutPanel.PreviewLayout = PreviewLayout.L1_1;
            this.layoutPanel.PreviewLayoutCapacity = 15;
            this.layoutPanel.Resize += new EventHandler(this.OnLayoutPanelResized);
            this.previewSplitter.BackgroundStyle = ControlsBackgroundStyle.Gradient;
            resources.ApplyResources(this.previewSplitter, "splitter3");
            this.previewSplitter.GradientBeginColor = Color.FromArgb(159, 178, 199);
            this.previewSplitter.GradientEndColor = Color.FromArgb(139, 158, 179);
            this.previewSplitter.GradientMode = LinearGradientMode.Vertical;
            this.previewSplitter.Name = "splitter3";
            this.previewSplitter.SelectedTheme = ControlsTheme.Desktop;
            this.previewSplitter.SolidColor = Color.Black;
            this.previewSplitter.TabStop = false;
            this.splitter.BackgroundStyle = ControlsBackgroundStyle.Gradient;
            resources.ApplyResources(this.splitter, "statusBarSplitter");
            this.splitter.GradientBeginColor = Color.FromArgb(159, 178, 199);
            this.splitter.GradientEndColor = Color.FromArgb(139, 158, 179);
            this.splitter.GradientMode = LinearGradientMode.Vertical;
            this.splitter.Name = "statusBarSplitter";
            this.splitter.SelectedTheme = ControlsTheme.System;
            this.splitter.SolidColor = Color.FromArgb(159, 178, 199);
            this.splitter.TabStop = false;
            this.thumbnailStrip.AllowDrop = true;
            this.thumbnailStrip.BackColor = Color.FromArgb(207, 221, 238);
            this.thumbnailStrip.ControlInViewCount = 1;
            this.thumbnailStrip.ControlInViewIndicatorColor = Color.Empty;
            this.thumbnailStrip.ControlInViewIndicatorStartIndex = 0;
            resources.ApplyResources(this.thumbnailStrip, "thumbnailStrip");
            this.thumbnailStrip.Name = "thumbnailStrip";
            this.thumbnailStrip.ThumbnailsSwapped += new EventHandler<ThumbnailsSwappedEventArgs>(this.OnThumbnailsSwapped);
            this.thumbnailStrip.ThumbnailSelectionChanged += new EventHandler<ThumbnailSelectionChangedEventArgs>(this.OnThumbnailSelectionChanged);
            this.trayContextMenu.Items.AddRange(new ToolStripItem[]
			{
				this.trayOpenMenuItem,
				this.trayShowMenuItem,
				this.contextSeparator2,
				this.trayExitMenuItem
			});
            this.trayContextMenu.Name = "trayContextMenuStrip";
            resources.ApplyResources(this.trayContextMenu, "trayContextMenuStrip");
            this.trayOpenMenuItem.Name = "openSecurityMonitorProToolStripMenuItem";
            resources.ApplyResources(this.trayOpenMenuItem, "openSecurityMonitorProToolStripMenuItem");
            this.trayOpenMenuItem.Click += new EventHandler(this.OnTrayOpenClick);
            this.trayShowMenuItem.Name = "takeSnapshotToolStripMenuItem";
            resources.ApplyResources(this.trayShowMenuItem, "takeSnapshotToolStripMenuItem");
            this.trayShowMenuItem.Click += new EventHandler(this.ToolStripMenuItemShow_Click);
            this.contextSeparator2.Name = "toolStripMenuItem13";
            resources.ApplyResources(this.contextSeparator2, "toolStripMenuItem13");
            this.trayExitMenuItem.Name = "exitToolStripMenuItem1";
            resources.ApplyResources(this.trayExitMenuItem, "exitToolStripMenuItem1");
            this.trayExitMenuItem.Click += new EventHandler(this.OnExitClick);
            this.bottomBar.SelectedCameraId = 0;
            this.bottomBar.ViewerMode = EventLogViewerMode.Normal;
            resources.ApplyResources(this.bottomBar, "aelRecentEvents");
            this.bottomBar.Name = "aelRecentEvents";
            this.bottomBar.Resize += new EventHandler(this.OnEventLogPanelResized);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            base.Controls.Add(this.layoutPanel);
            base.Controls.Add(this.splitter);
            base.Controls.Add(this.bottomBar);
            base.Controls.Add(this.previewSplitter);
            base.Controls.Add(this.thumbnailStrip);
            base.Controls.Add(this.toolStrip);
            base.Controls.Add(this.menuStrip);
            base.KeyPreview = true;
            base.MainMenuStrip = this.menuStrip;
            base.Name = "MainForm";
            base.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            base.Shown += new EventHandler(this.MainForm_Shown);
            base.LocationChanged += new EventHandler(this.MainForm_LocationChanged);
            base.SizeChanged += new EventHandler(this.MainForm_SizeChanged);
            base.KeyDown += new KeyEventHandler(this.OnPreviewKeyDown);
            base.Resize += new EventHandler(this.OnFormResized);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.trayContextMenu.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
		}
	}
}
