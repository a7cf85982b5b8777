namespace ScheduleEx
{
    /// <summary>
    /// A one-time schedule runs through the task scheduler; a trigger schedule runs when the
    /// program starts on or after its start date.
    /// </summary>
    public enum CameraScheduleType
    {
        OneTime = 0,
        Triggers = 1
    }
}
