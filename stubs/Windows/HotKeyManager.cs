// Stand-in for global hot keys (user32 RegisterHotKey): under X11 a key combination is grabbed on
// the root window (XGrabKey in libX11) through a display connection of its own, which the UI thread
// polls for presses. A combination another client holds is refused (BadAccess), as Windows refuses
// a taken key.
namespace DSUtilities.HotKey
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Registers system-wide hot keys and reports their presses.
    /// </summary>
    public class HotKeyManager
    {
        private const string X11 = "libX11.so.6";

        // ShiftMask, LockMask (Caps Lock), ControlMask, Mod1Mask (Alt), Mod2Mask (Num Lock).
        private const uint ShiftMask = 1, LockMask = 2, ControlMask = 4, AltMask = 8, NumLockMask = 16;

        private static readonly XErrorHandler onError = (d, e) => { refused = true; return 0; };

        private static bool refused;

        /// <summary>Each registered hot key with its X key code and modifier mask.</summary>
        private readonly Dictionary<Keys, Tuple<int, uint>> grabs = new Dictionary<Keys, Tuple<int, uint>>();

        private IntPtr display;

        private Timer poll;

        private delegate int XErrorHandler(IntPtr display, IntPtr errorEvent);

        public static HotKeyManager Instance { get; } = new HotKeyManager();

        /// <summary>Raised on the UI thread when a registered hot key is pressed.</summary>
        public event EventHandler<HotkeyPressedEventArgs> HotkeyPressed;

        /// <summary>Grabs the key on the root window; call it on the UI thread, which then polls for presses.</summary>
        /// <exception cref="HotKeyAlreadyRegisteredException">This manager holds the key already.</exception>
        /// <exception cref="HotKeyRegistrationFailedException">The key has no X key code, or another client holds it.</exception>
        public void RegisterHotkey(Keys hotkey)
        {
            if (grabs.ContainsKey(hotkey)) throw new HotKeyAlreadyRegisteredException(hotkey + " is registered already.");
            if (display == IntPtr.Zero && (display = XOpenDisplay(IntPtr.Zero)) == IntPtr.Zero)
                throw new HotKeyRegistrationFailedException("No X display to register " + hotkey + " on.");

            Keys key = hotkey & Keys.KeyCode;
            // Letter and digit keys share their codes with X key symbols; XK_F1 is 0xFFBE.
            int keysym = key >= Keys.F1 && key <= Keys.F24 ? 0xFFBE + (key - Keys.F1)
                : key >= Keys.A && key <= Keys.Z || key >= Keys.D0 && key <= Keys.D9 ? (int)key : 0;
            int keycode = keysym == 0 ? 0 : XKeysymToKeycode(display, (IntPtr)keysym);
            uint mods = ((hotkey & Keys.Control) != 0 ? ControlMask : 0) | ((hotkey & Keys.Alt) != 0 ? AltMask : 0) | ((hotkey & Keys.Shift) != 0 ? ShiftMask : 0);
            if (keycode == 0) throw new HotKeyRegistrationFailedException(hotkey + " has no key on this keyboard.");

            refused = false;
            IntPtr previous = XSetErrorHandler(onError);
            Grab(keycode, mods, true);
            XSync(display, false);
            XSetErrorHandler(previous);
            if (refused)
            {
                Grab(keycode, mods, false);
                XSync(display, false);
                throw new HotKeyRegistrationFailedException(hotkey + " is held by another program.");
            }

            grabs[hotkey] = Tuple.Create(keycode, mods);
            if (poll == null)
            {
                poll = new Timer { Interval = 50 };
                poll.Tick += (s, e) => ReadPresses();
                poll.Start();
            }
        }

        /// <exception cref="HotKeyNotRegisteredException">The key is not registered here.</exception>
        public void UnregisterHotkey(Keys hotkey)
        {
            if (!grabs.TryGetValue(hotkey, out var grab)) throw new HotKeyNotRegisteredException(hotkey + " is not registered.");
            Grab(grab.Item1, grab.Item2, false);
            XSync(display, false);
            grabs.Remove(hotkey);
        }

        /// <summary>Grabs or releases the key with and without Caps Lock and Num Lock on.</summary>
        private void Grab(int keycode, uint mods, bool grab)
        {
            IntPtr root = XDefaultRootWindow(display);
            foreach (uint locks in new[] { 0u, LockMask, NumLockMask, LockMask | NumLockMask })
            {
                if (grab) XGrabKey(display, keycode, mods | locks, root, false, 1, 1);
                else XUngrabKey(display, keycode, mods | locks, root);
            }
        }

        private void ReadPresses()
        {
            IntPtr buffer = Marshal.AllocHGlobal(24 * IntPtr.Size);
            try
            {
                while (XPending(display) > 0)
                {
                    XNextEvent(display, buffer);
                    var e = Marshal.PtrToStructure<XKeyEvent>(buffer);
                    uint mods = e.State & (ShiftMask | ControlMask | AltMask);
                    if (e.Type != 2) continue;
                    foreach (Keys hotkey in grabs.Where(g => g.Value.Item1 == e.Keycode && g.Value.Item2 == mods).Select(g => g.Key).ToList())
                        HotkeyPressed?.Invoke(this, new HotkeyPressedEventArgs(hotkey));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>The head of Xlib's XKeyEvent (type 2 is KeyPress).</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XKeyEvent
        {
            public int Type;
            public IntPtr Serial;
            public int SendEvent;
            public IntPtr Display, Window, Root, Subwindow, Time;
            public int X, Y, XRoot, YRoot;
            public uint State, Keycode;
        }

        [DllImport(X11)] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport(X11)] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport(X11)] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport(X11)] private static extern int XGrabKey(IntPtr display, int keycode, uint modifiers, IntPtr window, bool ownerEvents, int pointerMode, int keyboardMode);
        [DllImport(X11)] private static extern int XUngrabKey(IntPtr display, int keycode, uint modifiers, IntPtr window);
        [DllImport(X11)] private static extern int XSync(IntPtr display, bool discard);
        [DllImport(X11)] private static extern int XPending(IntPtr display);
        [DllImport(X11)] private static extern int XNextEvent(IntPtr display, IntPtr e);
        [DllImport(X11)] private static extern IntPtr XSetErrorHandler(XErrorHandler handler);
        [DllImport(X11)] private static extern IntPtr XSetErrorHandler(IntPtr handler);
    }
}
