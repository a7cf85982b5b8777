// Stand-in for global hot keys (user32 RegisterHotKey): X11 under Mono gives a program no
// system-wide keys, so every registration is refused the way Windows refuses a taken key.
namespace DSUtilities.HotKey
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Registers system-wide hot keys and reports their presses.
    /// </summary>
    public class HotKeyManager
    {
        public static HotKeyManager Instance { get; } = new HotKeyManager();

        /// <summary>Raised when a registered hot key is pressed; never here, as none registers.</summary>
        public event EventHandler<HotkeyPressedEventArgs> HotkeyPressed;

        /// <exception cref="HotKeyRegistrationFailedException">Always: the system has no global hot keys.</exception>
        public void RegisterHotkey(Keys hotkey)
        {
            throw new HotKeyRegistrationFailedException(hotkey + ": global hot keys are not available on this system.");
        }

        /// <exception cref="HotKeyNotRegisteredException">Always: no hot key is ever registered.</exception>
        public void UnregisterHotkey(Keys hotkey)
        {
            throw new HotKeyNotRegisteredException(hotkey + " is not registered.");
        }
    }
}
