// The main window names a schedule's runner CameraScheduleActionTimer (MainForm.LoadAndClose.cs); the
// runner is CameraScheduling.CameraScheduleManager, so the name is an alias for it.
global using CameraScheduleActionTimer = CameraScheduling.CameraScheduleManager;
