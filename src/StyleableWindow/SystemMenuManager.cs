using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace DalteNo.StyleableWindow
{
    /// <summary>
    /// Shows the window's native system menu at a screen point, then posts the chosen command to
    /// that window, so it runs after this method returns.
    /// </summary>
    public static class SystemMenuManager
    {
        public static void ShowMenu(Window targetWindow, Point menuLocation)
        {
            const UInt32 TPM_RETURNCMD = 0x0100;            // Returns the menu selection code as return value of the function
            const UInt32 TPM_LEFTALIGN = 0x0000;            // Menu alignment
            const UInt32 WM_SYSCOMMAND = 0x0112;            // The message ID that windows use for system menu command

            // Check for invalid set up
            if (targetWindow == null)
                throw new ArgumentNullException("TargetWindow is null.");

            // Convert windows coordinate into int32 (int)
            int menuLocationX, menuLocationY;

            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, and throws
            // OverflowException for values outside Int32 and for NaN. Those values fall back to
            // the origin.
            try
            {// Convert windows coordinate into int32 (int)
                menuLocationX = Convert.ToInt32(menuLocation.X);
                menuLocationY = Convert.ToInt32(menuLocation.Y);
            }
            catch (OverflowException)
            {
                // Fail to convert coordinate into int32, use 0,0
                menuLocationX = 0;
                menuLocationY = 0;
            }
            // The handle stays zero until the window has a native window, so call this only on a
            // window that already exists.
            var windowInteropHelper = new WindowInteropHelper(targetWindow);

            // Target window handler
            var targetWindowHandle = windowInteropHelper.Handle;

            // Get system menu of the target window
            var systemMenu = NativeMethods.GetSystemMenu(targetWindowHandle, false);

            //////////////////////////////////////////////////////////////////////////////////////////
            // Show menu                                                                            //
            //////////////////////////////////////////////////////////////////////////////////////////
            // Return command selected from the PopupTrackedMenuEx
            int menuItemSelected = NativeMethods.TrackPopupMenuEx(systemMenu, TPM_RETURNCMD | TPM_LEFTALIGN, menuLocationX, menuLocationY, targetWindowHandle, IntPtr.Zero);
            // With TPM_RETURNCMD the chosen command ID is returned instead of being sent as a
            // message; the NULL member marks a menu dismissed without a choice.
            if (menuItemSelected == (int)NativeMethods.SysMenuCommand.NULL)
                // Nothing is selected, no more action
                return;

            // Execute the menu item selected on target window
            NativeMethods.PostMessage(targetWindowHandle, WM_SYSCOMMAND, new IntPtr(menuItemSelected), IntPtr.Zero);
        }
    }

    /// <summary>
    /// Closes the Window passed as the command parameter; any other parameter does nothing.
    /// CanExecute is always true, so CanExecuteChanged is never raised.
    /// </summary>
    public class WindowCloseCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var window = parameter as Window;
            if (window != null)
                window.Close();
        }
    }

    /// <summary>
    /// Toggles between maximized and normal for a Window parameter; any other parameter is ignored.
    /// Restoring lifts the height cap and the resize lock that maximizing set.
    /// </summary>
    public class WindowMaximizeCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var window = parameter as Window;
            if (window != null)
            {
                if (window.WindowState == WindowState.Maximized)
                {
                    window.MaxHeight = double.PositiveInfinity;
                    window.ResizeMode = ResizeMode.CanResize;
                    window.WindowState = WindowState.Normal;
                }
                else
                {
                    // Capping height to the work area keeps the maximized window from covering the
                    // taskbar.
                    window.MaxHeight = SystemParameters.WorkArea.Height;
                    window.ResizeMode = ResizeMode.NoResize;
                    window.WindowState = WindowState.Maximized;
                }
            }
        }
    }

    /// <summary>
    /// Minimizes a Window parameter; any other parameter is ignored.
    /// </summary>
    public class WindowMinimizeCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var window = parameter as Window;
            if (window != null)
                window.WindowState = WindowState.Minimized;
        }

    }
}
