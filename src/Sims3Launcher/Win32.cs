/*
 * Gathers the user32 and kernel32 calls and constants that window code shares. It includes
 * hit-test results for dragging a borderless window, a SendMessage overload that carries a
 * COPYDATASTRUCT to pass bytes to another window, a window-property setter, mouse-capture release,
 * key mapping and a free-disk-space query.
 */
using System;
using System.Runtime.InteropServices;

namespace Sims3Launcher
{
    /// <summary>
    /// Windows API calls and values shared by the form and the controls.
    /// </summary>
    internal static class Win32
    {
        // WM_NCHITTEST results
        public const int HTCLIENT = 1;
        /// <summary>
        /// When WM_NCHITTEST returns HTCAPTION, Windows treats the point as the title bar, so
        /// dragging there moves the window.
        /// </summary>
        public const int HTCAPTION = 2;

        public enum VirutalKeyMapType : uint
        {
            MAPVK_VK_TO_CHAR = 2
        }

        /// <summary>
        /// The WM_COPYDATA payload: cbData bytes at lpData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            /// <summary>
            /// cbData is the byte count at lpData, and the receiver reads exactly that many bytes.
            /// </summary>
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Keeps only the low 16 bits, so 0x00050003 gives 3.
        /// </summary>
        public static int LoWord(int value)
        {
            return (value & 0xFFFF);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetProp(IntPtr hWnd, string lpString, int hData);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Passing the struct by ref makes the marshaller send its address as lParam, which
        /// WM_COPYDATA requires.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, VirutalKeyMapType uMapType);

        /// <summary>
        /// SetLastError lets a caller read Marshal.GetLastWin32Error after the call returns false.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
    }
}
