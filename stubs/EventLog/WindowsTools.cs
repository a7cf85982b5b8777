// Stand-in for the Windows system tools the log links open: the control-panel applets
// (control.exe) and the services console (services.msc). The tool is started as Windows would
// start it; where the machine has no such tool (Mono on Linux), nothing opens and false is
// returned.
namespace LinkActions
{
    using System.ComponentModel;
    using System.Diagnostics;

    /// <summary>
    /// Starts the Windows tools that log links point to.
    /// </summary>
    internal static class WindowsTools
    {
        /// <summary>
        /// Opens a control-panel applet, e.g. "mmsys.cpl,,1".
        /// </summary>
        public static bool OpenControlPanel(string applet)
        {
            return Start("control.exe", applet);
        }

        public static bool OpenServices()
        {
            return Start("services.msc", null);
        }

        private static bool Start(string program, string arguments)
        {
            try
            {
                using (Process.Start(new ProcessStartInfo(program, arguments ?? string.Empty) { UseShellExecute = true }))
                {
                    return true;
                }
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
