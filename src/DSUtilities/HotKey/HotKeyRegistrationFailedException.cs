namespace DSUtilities.HotKey
{
    using System;

    /// <summary>
    /// The system refused to register the hot key.
    /// </summary>
    public class HotKeyRegistrationFailedException : Exception
    {
        public HotKeyRegistrationFailedException(string message) : base(message)
        {
        }
    }
}
