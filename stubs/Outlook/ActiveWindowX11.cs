// Stand-in helper, for running and testing the add-in here: makes a window the active one
// the way a window manager does. Mono's X11 driver takes the active window (Form.ActiveForm,
// where SendKeys types) from the root window's _NET_ACTIVE_WINDOW property, which only a
// window manager sets; under Xvfb without one nothing is ever active. So when asking Mono to
// activate a form didn't do it, the host sets that property itself.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    internal static class ActiveWindowX11
    {
        private static IntPtr display;
        private static bool unavailable;

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property,
            IntPtr type, int format, int mode, ref IntPtr data, int nelements);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);

        public static void Activate(Form form)
        {
            if (form.IsDisposed || !form.IsHandleCreated)
                return;
            form.BringToFront();
            form.Activate();
            if (Form.ActiveForm == form || unavailable || Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            try
            {
                if (display == IntPtr.Zero)
                    display = XOpenDisplay(IntPtr.Zero);
                if (display == IntPtr.Zero)
                {
                    unavailable = true;
                    return;
                }
                IntPtr window = form.Handle;
                const int XA_WINDOW = 33, PropModeReplace = 0;
                XChangeProperty(display, XDefaultRootWindow(display), XInternAtom(display, "_NET_ACTIVE_WINDOW", false),
                    new IntPtr(XA_WINDOW), 32, PropModeReplace, ref window, 1);
                XFlush(display);
            }
            catch (DllNotFoundException)
            {
                unavailable = true;
            }
        }
    }
}
