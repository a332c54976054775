using System;
using System.Runtime.InteropServices;

namespace DalteNo.StyleableWindow
{
    /// <summary>
    /// The user32 calls that SystemMenuManager makes to show a window's system menu.
    /// </summary>
    internal static class NativeMethods
    {
        internal enum SysMenuCommand
        {
            NULL = 0
        }

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
