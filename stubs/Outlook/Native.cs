// Stand-in helper, for running and testing the add-in here: registers the host's windows in
// the user32 stand-in (libuser32.so, stubs/user32), where the add-in's window look-ups
// (FindWindow, EnumChildWindows, GetWindowText...) find them.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    internal static class Native
    {
        /// <summary>The window class the real client's explorer and item windows have.</summary>
        public const string TopLevelClass = "rctrl_renwnd32";
        /// <summary>Child id of the pane whose text names the calendar an item window is in.</summary>
        public const int CalendarPaneId = 514;

        private const int WS_OVERLAPPEDWINDOW = 0x00CF0000, WS_VISIBLE = 0x10000000, WS_CHILD = 0x40000000;

        [DllImport("user32.dll")]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll")]
        public static extern int DestroyWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int SetWindowText(IntPtr hwnd, string text);

        [DllImport("user32.dll")]
        public static extern int MoveWindow(IntPtr hwnd, int x, int y, int width, int height, int repaint);

        public static IntPtr CreateTopLevel(string caption, System.Drawing.Rectangle r)
        {
            try
            {
                return CreateWindowEx(0, TopLevelClass, caption, WS_OVERLAPPEDWINDOW | WS_VISIBLE,
                    r.X, r.Y, r.Width, r.Height, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            catch (DllNotFoundException e)
            {
                throw new DllNotFoundException(
                    "libuser32.so (built from stubs/user32 by dotnet build) must be beside the program.", e);
            }
        }

        public static IntPtr CreateChild(IntPtr parent, int id, string text, System.Drawing.Rectangle r)
        {
            return CreateWindowEx(0, "AfxWndW", text, WS_CHILD | WS_VISIBLE,
                r.X, r.Y, r.Width, r.Height, parent, new IntPtr(id), IntPtr.Zero, IntPtr.Zero);
        }
    }
}
