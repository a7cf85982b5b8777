namespace DSUtilities.HotKey
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The global hot key that was pressed.
    /// </summary>
    public class HotkeyPressedEventArgs : EventArgs
    {
        public HotkeyPressedEventArgs(Keys hotkey)
        {
            Hotkey = hotkey;
        }

        public Keys Hotkey { get; }
    }
}
