// Stand-in helper, for running and testing the add-in here: the shared state of the one
// running instance of the host (what every `new Application()` reaches), which window is
// active, and how work gets onto the UI thread.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    internal sealed class Host
    {
        private static readonly object startLock = new object();
        public static Host Current { get; private set; }

        public readonly Application Application;
        public readonly NameSpace Session;
        public readonly Inspectors Inspectors = new Inspectors();
        public readonly RibbonHost Ribbons = new RibbonHost();
        public readonly List<Exception> CallbackErrors = new List<Exception>();
        public Explorer Explorer { get; private set; }
        /// <summary>True while Run() pumps messages; only then is work marshalled to the UI thread.</summary>
        public bool LoopRunning { get; private set; }

        /// <summary>Open inspectors, most recently opened or activated last.</summary>
        private readonly List<Inspector> recent = new List<Inspector>();
        private bool inspectorActive;
        private bool quitting;

        private Host(Application application)
        {
            Application = application;
            Session = new NameSpace(application);
        }

        public static Host S
        {
            get
            {
                Host h = Current;
                if (h == null)
                    throw new InvalidOperationException("The host is not running: make a new Application() first.");
                return h;
            }
        }

        public static void Check() { var unused = S; }

        public static void Start(Application application)
        {
            lock (startLock)
            {
                if (Current != null)
                    return;
                // Mono: a message box shown on a pool thread would leave a WinForms
                // synchronization context there, and web requests that thread makes later post
                // their completions to it and stall. The add-in marshals with Control.Invoke.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Current = new Host(application);
                Current.Explorer = new Explorer(application);
            }
        }

        /// <summary>The window whose ribbon callbacks are being asked: the client asks them when
        /// that window shows, so meanwhile it is the active one.</summary>
        [ThreadStatic] private static Inspector querying;

        public Inspector ActiveInspector
        {
            get
            {
                if (querying != null)
                    return querying;
                lock (recent) return recent.Count > 0 ? recent[recent.Count - 1] : null;
            }
        }

        public object ActiveWindow
        {
            get
            {
                if (querying != null)
                    return querying;
                Inspector i = ActiveInspector;
                return inspectorActive && i != null ? (object)i : Explorer;
            }
        }

        /// <summary>Runs a (ribbon callbacks of one window) with that window as the active one.</summary>
        public static void AsActive(Inspector inspector, Action a)
        {
            Inspector before = querying;
            querying = inspector;
            try { a(); }
            finally { querying = before; }
        }

        public void Opened(Inspector inspector)
        {
            Inspectors.Open.Add(inspector);
            Activated(inspector);
        }

        public void Activated(Inspector inspector)
        {
            lock (recent)
            {
                if (!inspector.IsOpen)
                    return;
                recent.Remove(inspector);
                recent.Add(inspector);
                inspectorActive = true;
            }
        }

        public void ExplorerActivated() { inspectorActive = false; }

        public void Closed(Inspector inspector)
        {
            Inspectors.Open.Remove(inspector);
            lock (recent)
            {
                if (ActiveInspector == inspector)
                    inspectorActive = false;
                recent.Remove(inspector);
            }
        }

        /// <summary>The caption, made unique among the open item windows: "X", "X (2)"...</summary>
        public string UniqueCaption(Inspector self, string caption)
        {
            var taken = new HashSet<string>();
            foreach (Inspector i in Inspectors.Open)
                if (i != self)
                    taken.Add(i.Caption);
            string result = caption;
            for (int n = 2; taken.Contains(result); n++)
                result = caption + " (" + n + ")";
            return result;
        }

        /// <summary>Runs a on the UI thread (waiting for it) while Run() pumps messages there and
        /// this is another thread; otherwise right here.</summary>
        public void Ui(Action a)
        {
            Form main = Explorer.Window;
            if (LoopRunning && main.IsHandleCreated && main.InvokeRequired)
                main.Invoke(a);
            else
                a();
        }

        /// <summary>Runs a on c's thread without waiting while Run() pumps messages and this is
        /// another thread; otherwise right here.</summary>
        public static void Post(Control c, Action a)
        {
            Host h = Current;
            if (h != null && h.LoopRunning && c.IsHandleCreated && c.InvokeRequired)
                c.BeginInvoke(a);
            else
                a();
        }

        /// <summary>Makes the form the active window (see ActiveWindowX11).</summary>
        public static void ActivateWindow(Form form) { ActiveWindowX11.Activate(form); }

        public void ReportCallbackError(string what, Exception e)
        {
            Console.Error.WriteLine("[host] " + what + " threw " + e.GetType().Name + ": " + e.Message);
            lock (CallbackErrors)
                CallbackErrors.Add(e);
        }

        /// <summary>As the client does: an exception that leaves an add-in's handler on the UI
        /// thread is reported, and the client goes on.</summary>
        private void ReportThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ReportCallbackError("A handler on the UI thread", e.Exception);
            MessageBox.Show(e.Exception.Message, "Add-in error");
        }

        public static void Run()
        {
            Host h = S;
            h.LoopRunning = true;
            System.Windows.Forms.Application.ThreadException += h.ReportThreadException;
            try
            {
                System.Windows.Forms.Application.Run(h.Explorer.Window);
            }
            finally
            {
                System.Windows.Forms.Application.ThreadException -= h.ReportThreadException;
                h.LoopRunning = false;
                Quit();
            }
        }

        /// <summary>Closes every window and forgets the running instance.</summary>
        public static void Quit()
        {
            Host h;
            lock (startLock)
            {
                h = Current;
                if (h == null || h.quitting)
                    return;
                h.quitting = true;
            }
            h.Ui(() =>
            {
                foreach (Inspector i in h.Inspectors.Open.ToArray())
                    i.Close(OlInspectorClose.olDiscard);
                h.Explorer.Shutdown();
            });
            lock (startLock)
                if (Current == h)
                    Current = null;
        }
    }
}
