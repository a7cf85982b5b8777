namespace DSUtilities.HotKey
{
    using System;

    /// <summary>
    /// The hot key is not registered.
    /// </summary>
    public class HotKeyNotRegisteredException : Exception
    {
        public HotKeyNotRegisteredException(string message) : base(message)
        {
        }
    }
}
