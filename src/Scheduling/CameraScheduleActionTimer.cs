// The main window names a schedule's runner CameraScheduleActionTimer (MainForm.LoadAndClose.cs); the
// runner is FBuKaHxQhQs3vFEl26J.CameraScheduleManager, so the name is an alias for it.
global using CameraScheduleActionTimer = FBuKaHxQhQs3vFEl26J.CameraScheduleManager;
