namespace DSUtilities.HotKey
{
    using System;

    /// <summary>
    /// The system refused to unregister the hot key.
    /// </summary>
    public class HotKeyUnRegistrationFailedException : Exception
    {
        public HotKeyUnRegistrationFailedException(string message) : base(message)
        {
        }
    }
}
