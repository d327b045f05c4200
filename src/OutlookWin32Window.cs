/*
 * Exposes the native handle of an explorer or inspector as an IWin32Window. It reads the object's
 * Caption through late binding and finds the top-level window with that title.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// The native window of an explorer or inspector, found by its caption.
    /// </summary>
    public class OutlookWin32Window : IWin32Window
    {
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private IntPtr m_Handle;

        public OutlookWin32Window(object window)
        {
            string caption = window.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, window, null).ToString();
            // Handle is IntPtr.Zero when no window has that exact caption.
            m_Handle = FindWindow(null, caption);
        }

        public IntPtr Handle
        {
            get { return m_Handle; }
        }
    }
}
