using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn.Tests
{
    /// <summary>
    /// The add-in loaded once per test run as the host loads it, in the host stand-in running on
    /// its own UI thread, signed in as Alice on the meeting-server stand-in.
    /// </summary>
    static class AddInHost
    {
        public const string SettingsKey = @"Software\Adobe\Adobe Connect Outlook Add-in\Settings";
        public static readonly MeetingServer.Server Server = new MeetingServer.Server();
        public static Outlook.Application App;
        public static ThisAddIn AddIn;
        public static OutlookRibbonXCS Ribbon;
        static Form main;

        static AddInHost()
        {
            // The dialogs' workers, the web requests and the test runner all share the thread pool.
            ThreadPool.SetMinThreads(32, 32);
            System.Net.ServicePointManager.DefaultConnectionLimit = 64;
            Server.Start(0, 0);
            MessageBoxes.Take();
            StoreLogin("alice@example.com", "alice-pass");
            File.WriteAllText(ConfigFile("alice@example.com"), "<config><defaultserver>" + Server.HttpAddress +
                "</defaultserver><server name=\"" + Server.HttpAddress + "\" defaultroom=\"Alice Weekly\" /></config>");
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(Session).Assembly.Location), "setup.ini"));

            // The UI thread works on locals: it must not wait for this static constructor.
            var ready = new ManualResetEvent(false);
            Outlook.Application app = null;
            ThisAddIn addIn = null;
            OutlookRibbonXCS ribbon = null;
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    app = new Outlook.Application();
                    app.ActiveExplorer().Display();
                    addIn = new ThisAddIn(app);
                    ribbon = (OutlookRibbonXCS)addIn.CreateRibbonExtensibilityObject();
                    app.RibbonExtensibility = ribbon;
                    addIn.ThisAddIn_Startup(app, EventArgs.Empty);
                    app.ActiveExplorer().Window.BeginInvoke((Action)(() => ready.Set()));
                    app.Run();
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    // No display, or the UI thread died: say so rather than leave the tests waiting.
                    Console.Error.WriteLine("[host] UI thread ended: " + e);
                    failure = e;
                    ready.Set();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            if (failure != null)
                throw failure;
            App = app;
            AddIn = addIn;
            Ribbon = ribbon;
            main = app.ActiveExplorer().Window;
        }

        public static void StoreLogin(string login, string password)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey);
            key.SetValue("Login", login);
            key.SetValue("Password", new AESEncrypt().EncryptToString(password));
        }

        public static string ConfigFile(string login)
        {
            return Path.Combine(Session.GetUserDataPath(), login + ".xml");
        }

        /// <summary>Signs the session in as the stored user would, the way the toolbar dialogs do.</summary>
        public static void SignIn(string login, string password, bool alwaysUseSsl = false)
        {
            Session session = Session.GetSession();
            Remoting remoting = new Remoting();
            session.AlwaysUseSSL = alwaysUseSsl;
            session.CurrentServer = alwaysUseSsl ? Server.TlsAddress : Server.HttpAddress;
            if (!remoting.LogIn(login, password, session.CurrentServer))
                throw new InvalidOperationException("sign-in failed");
            session.SLoginName = login;
            session.SFile = ConfigFile(login);
            session.config = XMLConfig.InitConfigXML();
            session.PopulateMeetingsWithFolders(remoting.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(remoting.GetUserMeetings());
        }

        public static void Ui(Action action)
        {
            main.Invoke(action);
        }

        public static T Ui<T>(Func<T> function)
        {
            return (T)main.Invoke(function);
        }

        /// <summary>Waits, while the UI thread goes on, until the condition holds on it.</summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            for (int i = 0; i < 300; i++)
            {
                if (Ui(condition))
                    return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("waited in vain for " + what + "; messages: " + string.Join(" | ", MessageBoxes.Take()));
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(Form form, string button)
        {
            Ui(() => Field<Button>(form, button).PerformClick());
        }

        public static EditMyMeetings MyMeetings
        {
            get { return (EditMyMeetings)AddIn.EditSettings.OwnedForms[1]; }
        }

        /// <summary>A control handed to a ribbon callback, as the host makes it.</summary>
        public class Control : Microsoft.Office.Core.IRibbonControl
        {
            public Control(string id, object context) { Id = id; Context = context; }
            public string Id { get; private set; }
            public object Context { get; private set; }
            public string Tag { get { return ""; } }
        }
    }
}
