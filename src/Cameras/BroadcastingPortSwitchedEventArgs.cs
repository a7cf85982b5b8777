namespace Cameras
{
    using System;

    /// <summary>Data of a switch to another broadcasting port after a conflict.</summary>
    public class BroadcastingPortSwitchedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public BroadcastingPortSwitchedEventArgs(int newBroadcastingPort)
        {
            NewBroadcastingPort = newBroadcastingPort;
        }

        /// <summary>Gets the port now used.</summary>
        public int NewBroadcastingPort { get; }
    }
}
