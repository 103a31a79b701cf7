/*
 * Wraps calls from kernel32, shell32 and user32 in managed helpers and adds network checks from
 * System.Net.NetworkInformation. Several helpers catch failures and return a neutral value (false,
 * "", or the input path) instead of throwing. RefreshTaskbarArea walks the taskbar's window tree
 * down to the notification toolbar and sweeps it with posted mouse moves; each other helper makes
 * a single call.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// The Windows calls the program makes, with the network and platform checks beside them.
    /// </summary>
    public static class cNativeWin32Calls
    {
        /// <summary>
        /// Mirrors PlatformID; GetPlatform maps each value across.
        /// </summary>
        public enum OsType
        {
            Win32S,
            Win32Windows,
            Win32NT,
            WinCE,
            Unix,
            Xbox,
            MacOSX
        }

        /// <summary>
        /// GetShFolderPath can ask only for the folders listed here.
        /// </summary>
        public enum CSIDL
        {
            CSIDL_INTERNET_CACHE = 0x0020,
            CSIDL_COOKIES = 0x0021,
            CSIDL_HISTORY = 0x0022
        }

        /// <summary>
        /// Passed to MoveFileEx with a null target, which marks the file for deletion at the next
        /// restart.
        /// </summary>
        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;
        /// <summary>
        /// RefreshTaskbarArea sends this to the tray toolbar.
        /// </summary>
        private const int WM_MOUSEMOVE = 0x0200;

        /// <summary>
        /// CharSet.Auto picks the wide entry point on NT-family Windows. The buffer size is given
        /// in characters.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);

        /// <summary>
        /// EntryPoint maps this to the native name, so the managed wrapper below can be called
        /// GetLongPathName.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "GetLongPathName")]
        private static extern uint GetLongPathNameNative(string lpszShortPath, StringBuilder lpszLongPath, int cchBuffer);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        /// <summary>
        /// The buffer must hold 260 characters, and GetShFolderPath allocates exactly that.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sequential layout keeps the fields in the order the native RECT uses when GetClientRect
        /// fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        public static bool IsConnectionAvailable()
        {
            try
            {
                // Reports true when any interface other than loopback or tunnel is up, which does
                // not prove the service can be reached.
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the mouse, in messages, over the notification area, so icons of programs that
        /// have ended are dropped from it.
        /// </summary>
        public static void RefreshTaskbarArea()
        {
            try
            {
                // Each lookup searches inside the handle found before it. A failed lookup gives
                // IntPtr.Zero, and the check below returns when no toolbar was found.
                IntPtr hTray = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Shell_TrayWnd", null);
                IntPtr hNotify = FindWindowEx(hTray, IntPtr.Zero, "TrayNotifyWnd", null);
                IntPtr hPager = FindWindowEx(hNotify, IntPtr.Zero, "SysPager", null);
                IntPtr hToolbar = FindWindowEx(hPager, IntPtr.Zero, "ToolbarWindow32", null);
                if (hToolbar == IntPtr.Zero || !GetClientRect(hToolbar, out RECT oRect))
                    return;
                // Every point on a 5-pixel grid over the client area gets a WM_MOUSEMOVE, with y
                // in the high word of lParam and x in the low word. For example, x=10 and y=20
                // give (20<<16)+10 = 1310730.
                for (int x = 0; x < oRect.Right; x += 5)
                    for (int y = 0; y < oRect.Bottom; y += 5)
                        SendMessage(hToolbar, WM_MOUSEMOVE, IntPtr.Zero, (IntPtr)((y << 16) + x));
            }
            catch (Exception)
            {
                // Not on Windows: there is no notification area to refresh.
            }
        }

        public static string GetMACAddress()
        {
            try
            {
                // Loopback interfaces and those without a hardware address are dropped. Interfaces
                // that are up sort first, and the first address comes back as uppercase hex with
                // no separators, or "" when none is left.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0)
                    .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .FirstOrDefault() ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string GetLongPathName(string sShortPath)
        {
            try
            {
                StringBuilder oLongPath = new StringBuilder(1024);
                // A zero return means the call failed, and the input path is returned unchanged.
                if (GetLongPathNameNative(sShortPath, oLongPath, oLongPath.Capacity) != 0)
                    return oLongPath.ToString();
            }
            catch (Exception)
            {
            }
            return sShortPath;
        }

        public static string GetShFolderPath(CSIDL oFolder)
        {
            StringBuilder oPath = new StringBuilder(260);
            // A dwFlags of 0 asks for the folder's current path.
            SHGetFolderPath(IntPtr.Zero, (int)oFolder, IntPtr.Zero, 0, oPath);
            return oPath.ToString();
        }

        public static OsType GetPlatform()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S: return OsType.Win32S;
                case PlatformID.Win32Windows: return OsType.Win32Windows;
                case PlatformID.Win32NT: return OsType.Win32NT;
                case PlatformID.WinCE: return OsType.WinCE;
                case PlatformID.Xbox: return OsType.Xbox;
                case PlatformID.MacOSX: return OsType.MacOSX;
                // Unix, and any value not listed above, map to Unix.
                default: return OsType.Unix;
            }
        }

        /// <summary>
        /// Asks Windows to delete a file that is in use at the next restart.
        /// </summary>
        public static bool MoveFileExForRebootClean(string sFilePath)
        {
            // Returns false when Windows refuses the request. Because SetLastError is on,
            // Marshal.GetLastWin32Error then gives the reason.
            return MoveFileEx(sFilePath, null, MOVEFILE_DELAY_UNTIL_REBOOT);
        }
    }
}
