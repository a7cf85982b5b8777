namespace SecurityMonitorPro
{
    using System;
    using System.Runtime.CompilerServices;
    using Cameras;

    /// <summary>
    /// Data of the camera list's added, updated and removed events.
    /// </summary>
    public class CameraEventArgs : EventArgs
    {
        public ICamera Camera { get; set; }

        /// <summary>
        /// False when a removal is part of another job (an import) that writes its own log entry,
        /// so the listeners do not log it.
        /// </summary>
        public bool RaiseEvent { get; set; } = true;

        /// <summary>
        /// Reads <see cref="RaiseEvent"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetRaiseEvent() => RaiseEvent;
    }
}
