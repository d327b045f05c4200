// Stand-in for the Outlook interop library's item types (appointment, mail, task), for running
// and testing the add-in here. Each item keeps its fields and, while displayed, its Inspector
// (item window), which shows the fields and follows them both ways.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>What the host needs of every item.</summary>
    internal interface IHostItem
    {
        ItemCore Core { get; }
        Inspector GetOrMakeInspector();
    }

    /// <summary>The fields and window of one item.</summary>
    internal sealed class ItemCore
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        private Inspector inspector;

        public ItemCore(Application application, object item, string kind, string ribbonId, bool hasLocation, string calendarOwner)
        {
            Application = application;
            Item = item;
            Kind = kind;
            RibbonId = ribbonId;
            HasLocation = hasLocation;
            CalendarOwner = calendarOwner;
        }

        public readonly Application Application;
        public readonly object Item;
        /// <summary>Shown in the window caption: "Untitled - Appointment".</summary>
        public readonly string Kind;
        public readonly string RibbonId;
        public readonly bool HasLocation;
        /// <summary>Owner of the shared calendar the appointment is in; null for the user's own.</summary>
        public readonly string CalendarOwner;

        /// <summary>Raised with the field's name when it is set through the item (not from its window).</summary>
        public event Action<string> Changed;

        public string Get(string name)
        {
            lock (fields)
            {
                string v;
                return fields.TryGetValue(name, out v) ? v : "";
            }
        }

        public void Set(string name, string value, bool fromWindow)
        {
            lock (fields)
                fields[name] = value ?? "";
            if (!fromWindow)
                Changed?.Invoke(name);
            if (name == "Subject" && inspector != null)
                inspector.UpdateCaption();
        }

        public Inspector GetOrMakeInspector()
        {
            Host.Check();
            if (inspector == null || inspector.IsClosed)
                inspector = new Inspector(this);
            return inspector;
        }

        public void Close()
        {
            if (inspector != null)
                inspector.Close(OlInspectorClose.olDiscard);
        }
    }

    public class AppointmentItem : IHostItem
    {
        private readonly ItemCore core;

        internal AppointmentItem(Application application, string calendarOwner)
        {
            core = new ItemCore(application, this, "Appointment", "Microsoft.Outlook.Appointment", true, calendarOwner);
        }

        ItemCore IHostItem.Core { get { return core; } }
        Inspector IHostItem.GetOrMakeInspector() { return core.GetOrMakeInspector(); }

        public Application Application { get { return core.Application; } }
        public string Subject { get { return core.Get("Subject"); } set { core.Set("Subject", value, false); } }
        public string Body { get { return core.Get("Body"); } set { core.Set("Body", value, false); } }
        public string Location { get { return core.Get("Location"); } set { core.Set("Location", value, false); } }

        /// <summary>Opens (or brings up) the item's window; Modal true blocks until it closes.</summary>
        public void Display(object Modal = null) { core.GetOrMakeInspector().Display(Modal); }
        public Inspector GetInspector { get { return core.GetOrMakeInspector(); } }
        /// <summary>
        /// SaveMode is ignored in this stub and the window is closed with olDiscard, while Outlook
        /// saves the item for olSave and asks the user for olPromptForSave.
        /// </summary>
        public void Close(OlInspectorClose SaveMode) { core.Close(); }
        /// <summary>
        /// Save does nothing in this stub, while Outlook writes the item to its folder.
        /// </summary>
        public void Save() { }
    }

    public class MailItem : IHostItem
    {
        private readonly ItemCore core;

        internal MailItem(Application application)
        {
            core = new ItemCore(application, this, "Message", "Microsoft.Outlook.Mail.Compose", false, null);
        }

        ItemCore IHostItem.Core { get { return core; } }
        Inspector IHostItem.GetOrMakeInspector() { return core.GetOrMakeInspector(); }

        public Application Application { get { return core.Application; } }
        public string Subject { get { return core.Get("Subject"); } set { core.Set("Subject", value, false); } }
        public string Body { get { return core.Get("Body"); } set { core.Set("Body", value, false); } }

        public void Display(object Modal = null) { core.GetOrMakeInspector().Display(Modal); }
        public Inspector GetInspector { get { return core.GetOrMakeInspector(); } }
        /// <summary>
        /// As in AppointmentItem, Close here ignores SaveMode and Save does nothing; TaskItem does
        /// the same.
        /// </summary>
        public void Close(OlInspectorClose SaveMode) { core.Close(); }
        public void Save() { }
    }

    public class TaskItem : IHostItem
    {
        private readonly ItemCore core;

        internal TaskItem(Application application)
        {
            core = new ItemCore(application, this, "Task", "Microsoft.Outlook.Task", false, null);
        }

        ItemCore IHostItem.Core { get { return core; } }
        Inspector IHostItem.GetOrMakeInspector() { return core.GetOrMakeInspector(); }

        public Application Application { get { return core.Application; } }
        public string Subject { get { return core.Get("Subject"); } set { core.Set("Subject", value, false); } }
        public string Body { get { return core.Get("Body"); } set { core.Set("Body", value, false); } }

        public void Display(object Modal = null) { core.GetOrMakeInspector().Display(Modal); }
        public Inspector GetInspector { get { return core.GetOrMakeInspector(); } }
        public void Close(OlInspectorClose SaveMode) { core.Close(); }
        public void Save() { }
    }
}
