namespace Cameras
{
    using System;

    /// <summary>Data of a failed audio alarm.</summary>
    public class AudioAlarmFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public AudioAlarmFailedEventArgs(System.Exception exception)
        {
            Exception = exception;
        }

        /// <summary>Gets the error that stopped the alarm.</summary>
        public System.Exception Exception { get; }
    }
}
