using System;
using System.Runtime.InteropServices;

namespace Telerik.Sdk.Browser
{
    /// <summary>
    /// The Windows calls the browser makes: the internet connection check at startup and the shell
    /// icons of files and folders.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes, ref ShFileInfo psfi, int cbFileInfo, int uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DestroyIcon(IntPtr hIcon);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct ShFileInfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public int dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [Flags]
        internal enum SHGFI
        {
            LargeIcon = 0x0,
            SmallIcon = 0x1,
            UseFileAttributes = 0x10,
            Icon = 0x100,
            IconLocation = 0x1000
        }

        internal enum FileAttributes
        {
            Directory = 0x10,
            Normal = 0x80
        }
    }
}
