// Stand-in for the Windows user32 API, which Mono does not have: it answers from the WinForms
// controls behind the handles of this process. Another process's window cannot be reached, so
// those calls report failure.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Shared.WindowsApi
{
    public static class User32Api
    {
        public const int SW_SHOWMAXIMIZED = 3;

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (!(Control.FromHandle(hWnd) is Form form))
            {
                return false;
            }
            form.Activate();
            return true;
        }

        public static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow)
        {
            if (!(Control.FromHandle(hWnd) is Form form))
            {
                return false;
            }
            form.WindowState = nCmdShow == SW_SHOWMAXIMIZED ? FormWindowState.Maximized : FormWindowState.Normal;
            return true;
        }

        public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            var bounds = control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds;
            rect = new RECT { Left = bounds.Left, Top = bounds.Top, Right = bounds.Right, Bottom = bounds.Bottom };
            return true;
        }

        /// <summary>
        /// Calls back for each child window until the callback returns false. Mono keeps parts of
        /// a control, such as a list view's column header, as implicit children, listed first.
        /// </summary>
        public static bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam)
        {
            Control parent = Control.FromHandle(hWndParent);
            if (parent == null)
            {
                return false;
            }
            MethodInfo allControls = typeof(Control.ControlCollection).GetMethod("GetAllControls", BindingFlags.NonPublic | BindingFlags.Instance);
            Control[] children = allControls?.Invoke(parent.Controls, null) as Control[] ?? parent.Controls.Cast<Control>().ToArray();
            foreach (Control child in children)
            {
                if (!lpEnumFunc(child.Handle, lParam))
                {
                    break;
                }
            }
            return true;
        }
    }
}
