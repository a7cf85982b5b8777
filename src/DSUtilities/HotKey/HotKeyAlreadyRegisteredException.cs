namespace DSUtilities.HotKey
{
    using System;

    /// <summary>
    /// The hot key is registered already.
    /// </summary>
    public class HotKeyAlreadyRegisteredException : Exception
    {
        public HotKeyAlreadyRegisteredException(string message) : base(message)
        {
        }
    }
}
