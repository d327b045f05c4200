// Stand-in for the Outlook interop library's Application, for running and testing the add-in
// here. As with the real client there is one running instance: every `new Application()`
// reaches the same shared state (Host), and the first one starts it. Members marked
// "Host-only" are not in the real library; a host program or a test uses them to set up and
// drive the stand-in, because there is no real client.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        public Application()
        {
            Host.Start(this);
        }

        public Explorer ActiveExplorer() { return Host.S.Explorer; }

        /// <summary>The most recently opened or activated open item window, or null.</summary>
        public Inspector ActiveInspector() { return Host.S.ActiveInspector; }

        /// <summary>The active inspector when its window is the active one, else the explorer.</summary>
        public object ActiveWindow() { return Host.S.ActiveWindow; }

        public object CreateItem(OlItemType ItemType)
        {
            Host.Check();
            switch (ItemType)
            {
                case OlItemType.olAppointmentItem: return new AppointmentItem(this, null);
                case OlItemType.olMailItem: return new MailItem(this);
                case OlItemType.olTaskItem: return new TaskItem(this);
                default: throw new NotSupportedException("The stand-in host can't create " + ItemType + ".");
            }
        }

        public NameSpace Session { get { return Host.S.Session; } }

        public NameSpace GetNamespace(string Type) { return Host.S.Session; }

        public Inspectors Inspectors { get { return Host.S.Inspectors; } }

        public string Name { get { return "Outlook"; } }

        public string Version { get { return "14.0.0.0"; } }

        /// <summary>Closes every window and ends the running instance; the next
        /// <c>new Application()</c> starts a fresh one (a test can use this between tests).</summary>
        public void Quit() { Host.Quit(); }

        // ---- Host-only members ----

        /// <summary>Host-only: the add-in's ribbon object. Item windows ask it for their ribbon
        /// (GetCustomUI) when they open; setting it again drops the ribbons loaded so far and
        /// rebuilds the ribbon of every open item window.</summary>
        public IRibbonExtensibility RibbonExtensibility
        {
            get { return Host.S.Ribbons.Extensibility; }
            set { Host.S.Ribbons.SetExtensibility(value); }
        }

        /// <summary>Host-only: sets Session.CurrentUser. While the accounts are the default ones,
        /// the default Exchange account follows the user.</summary>
        public void SetCurrentUser(string address, string name)
        {
            Host.S.Session.SetCurrentUser(address, name);
        }

        /// <summary>Host-only: replaces Session.Accounts. No arguments: no account at all.</summary>
        public void SetAccounts(params Account[] accounts)
        {
            Host.S.Session.SetAccounts(accounts);
        }

        /// <summary>Host-only: shows the main window and runs the message loop until it closes
        /// (System.Windows.Forms.Application.Run). Call it on the thread that made the first
        /// Application.</summary>
        public void Run() { Host.Run(); }

        /// <summary>Host-only: opens a new appointment in the calendar another person shared with
        /// the user, as the user does from that person's calendar, and returns its window.</summary>
        public Inspector OpenSharedCalendarAppointment(string ownerName)
        {
            if (string.IsNullOrEmpty(ownerName))
                throw new ArgumentException("A shared calendar needs its owner's name.", "ownerName");
            var item = new AppointmentItem(this, ownerName);
            item.Display(false);
            return item.GetInspector;
        }

        /// <summary>Host-only: exceptions thrown by the add-in's ribbon callbacks and toolbar
        /// click handlers while the host called them from its windows (the real client swallows
        /// them too), and by its handlers on the UI thread (reported in a message box too).
        /// ClickRibbonButton throws instead.</summary>
        public IList<Exception> CallbackErrors { get { return Host.S.CallbackErrors; } }

        /// <summary>Host-only: true while an instance runs (between the first new Application()
        /// and Quit()).</summary>
        public static bool IsRunning { get { return Host.Current != null; } }
    }

    /// <summary>The session: user and accounts.</summary>
    public class NameSpace
    {
        private readonly List<Account> accounts = new List<Account>();
        private bool defaultAccounts = true;

        internal NameSpace(Application application)
        {
            Application = application;
            CurrentUser = new Recipient("user@example.com", "Example User");
            accounts.Add(new Account(OlAccountType.olExchange, CurrentUser.Address, CurrentUser.Name) { Session = this });
            Accounts = new Accounts(accounts);
        }

        public Application Application { get; private set; }
        public Recipient CurrentUser { get; private set; }
        public Accounts Accounts { get; private set; }

        internal void SetCurrentUser(string address, string name)
        {
            CurrentUser = new Recipient(address, name);
            if (defaultAccounts)
            {
                accounts.Clear();
                accounts.Add(new Account(OlAccountType.olExchange, address, name) { Session = this });
            }
        }

        internal void SetAccounts(Account[] list)
        {
            defaultAccounts = false;
            accounts.Clear();
            foreach (Account a in list ?? new Account[0])
            {
                a.Session = this;
                accounts.Add(a);
            }
        }
    }

    public class Accounts : System.Collections.IEnumerable
    {
        private readonly List<Account> list;

        internal Accounts(List<Account> list) { this.list = list; }

        public int Count { get { return list.Count; } }

        /// <summary>By 1-based index or by display name.</summary>
        public Account this[object Index]
        {
            get
            {
                if (Index is int)
                    return list[(int)Index - 1];
                foreach (Account a in list)
                    if (a.DisplayName == Convert.ToString(Index))
                        return a;
                throw new ArgumentException("No account '" + Index + "'.");
            }
        }

        public System.Collections.IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }

    public class Account
    {
        /// <summary>Host-only constructor, for Application.SetAccounts.</summary>
        public Account(OlAccountType accountType, string smtpAddress, string displayName)
        {
            AccountType = accountType;
            SmtpAddress = smtpAddress;
            DisplayName = displayName;
        }

        public OlAccountType AccountType { get; private set; }
        public string SmtpAddress { get; private set; }
        public string DisplayName { get; private set; }
        public string UserName { get { return DisplayName; } }
        public NameSpace Session { get; internal set; }
    }

    public class Recipient
    {
        internal Recipient(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>The open item windows.</summary>
    public class Inspectors : InspectorsEvents_Event, System.Collections.IEnumerable
    {
        internal readonly List<Inspector> Open = new List<Inspector>();

        /// <summary>Raised when an item window opens, before it is shown and before its ribbon
        /// asks the add-in anything.</summary>
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count { get { return Open.Count; } }

        public Inspector this[object Index] { get { return Open[Convert.ToInt32(Index) - 1]; } }

        /// <summary>Returns the item's window, not yet shown (Display shows it).</summary>
        public Inspector Add(object Item)
        {
            var item = Item as IHostItem;
            if (item == null)
                throw new ArgumentException("Not an item of this host.", "Item");
            return item.GetOrMakeInspector();
        }

        internal void RaiseNewInspector(Inspector inspector)
        {
            NewInspector?.Invoke(inspector);
        }

        public System.Collections.IEnumerator GetEnumerator() { return Open.ToArray().GetEnumerator(); }
    }
}
