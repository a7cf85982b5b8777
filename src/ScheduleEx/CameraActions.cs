namespace ScheduleEx
{
    using System;

    /// <summary>
    /// The actions a schedule runs on its cameras; a schedule may combine them.
    /// </summary>
    [Flags]
    public enum CameraActions
    {
        None = 0,
        Monitor = 1,
        Capture = 2,
        Broadcast = 4
    }
}
