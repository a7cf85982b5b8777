// Stand-in for the Win32 functions (user32, kernel32, shlwapi) behind the program's NativeMethods:
// paths and drives are judged from their form and DriveInfo, windows are the program's own open
// forms, and the OS version reports a workstation.
// Both SecurityMonitorPro and DSUtilities.IO have a NativeMethods; files importing both mean this one.
global using NativeMethods = SecurityMonitorPro.NativeMethods;

namespace SecurityMonitorPro
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Window, cursor, version and path functions.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>The OSVERSIONINFOEX structure.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Osversioninfoex
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>Fills the version from Environment.OSVersion; the product type is a workstation (1).</summary>
        public static bool GetVersionEx(ref Osversioninfoex info)
        {
            Version version = Environment.OSVersion.Version;
            info.dwMajorVersion = version.Major;
            info.dwMinorVersion = version.Minor;
            info.dwBuildNumber = version.Build;
            info.dwPlatformId = (int)Environment.OSVersion.Platform;
            info.wProductType = 1;
            return true;
        }

        /// <summary>The handle of the open form whose class or title matches; zero when none does.</summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f =>
                (className == null || f.GetType().FullName == className) && (windowName == null || f.Text == windowName));
            return form == null ? IntPtr.Zero : form.Handle;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            var form = Control.FromHandle(hWnd) as Form;
            form?.Activate();
            return form != null;
        }

        /// <summary>Closes nothing: the system dialogs this closes on Windows are not used under Mono.</summary>
        public static void CloseAllOpenWindowsDialog()
        {
        }

        /// <summary>The stock cursor's handle; the move cursor stands for every system cursor asked for.</summary>
        public static IntPtr LoadImage(IntPtr hinst, string name, uint type, int cx, int cy, uint fuLoad) => Cursors.SizeAll.Handle;

        /// <summary>The stock cursor LoadImage gives is shared, so it is not destroyed.</summary>
        public static bool DestroyCursor(IntPtr hCursor) => true;

        /// <summary>The vertical position of a list view: the index of its top row.</summary>
        public static int GetScrollPos(IntPtr hWnd, int nBar) => (Control.FromHandle(hWnd) as ListView)?.TopItem?.Index ?? 0;

        /// <summary>A UNC path (\\server\share) or a path on a network drive.</summary>
        public static bool IsNetworkPath(string path) => IsUncPath(path) || IsNetworkDrive(path);

        public static bool IsNetworkFolder(string folderPath) => IsNetworkPath(folderPath);

        public static bool IsNetworkedResource(string path) => IsNetworkPath(path);

        public static bool IsUncPath(string path) =>
            path != null && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal));

        /// <summary>Whether the drive holding the path is a network drive.</summary>
        public static bool IsNetworkDrive(string path)
        {
            if (string.IsNullOrEmpty(path) || IsUncPath(path))
            {
                return IsUncPath(path);
            }

            try
            {
                string fullPath = Path.GetFullPath(path);
                DriveInfo drive = DriveInfo.GetDrives()
                    .Where(d => fullPath.StartsWith(d.Name, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(d => d.Name.Length)
                    .FirstOrDefault();
                return drive != null && drive.DriveType == DriveType.Network;
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>A network path whose server name resolves to an address.</summary>
        public static bool CheckIfNetworkAndIPAddressExist(string folderPath)
        {
            if (!IsUncPath(folderPath))
            {
                return false;
            }

            string server = folderPath.Substring(2).Split('\\', '/')[0];
            try
            {
                return Dns.GetHostAddresses(server).Length > 0;
            }
            catch (Exception ex) when (ex is SocketException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
