// Stand-in for the Outlook interop library's Inspector (an item window), for running and
// testing the add-in here, with the WinForms window that shows it: the ribbon the add-in
// returns, Subject, Location (appointments) and Body, bound both ways to the item.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public class Inspector : InspectorEvents_10_Event
    {
        private readonly ItemCore item;
        private InspectorEvents_10_CloseEventHandler closeHandlers;
        private InspectorWindow window;

        internal Inspector(ItemCore item)
        {
            this.item = item;
            Caption = BaseCaption();
        }

        public object CurrentItem { get { return item.Item; } }
        public Application Application { get { return item.Application; } }

        /// <summary>"Untitled - Appointment", or the subject instead of Untitled; unique among
        /// open item windows ("... (2)").</summary>
        public string Caption { get; private set; }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { closeHandlers += value; }
            remove { closeHandlers -= value; }
        }

        /// <summary>Opens the window (NewInspector is raised first, then the ribbon loads), or
        /// brings it up when it is open. Modal true blocks until it closes.</summary>
        public void Display(object Modal = null)
        {
            if (IsClosed)
                throw new InvalidOperationException("This item window was closed.");
            if (IsOpen)
            {
                Activate();
                return;
            }
            Host host = Host.S;
            host.Ui(() =>
            {
                Caption = host.UniqueCaption(this, BaseCaption());
                window = new InspectorWindow(this, item);
                WindowHandle = Native.CreateTopLevel(Caption, window.Bounds);
                if (item.Kind == "Appointment")
                    Native.CreateChild(WindowHandle, Native.CalendarPaneId, CalendarName,
                        new Rectangle(0, 150, window.Width, 22));
                IsOpen = true;
                host.Opened(this);
                // The client goes on when an add-in's event handler throws; so does the host.
                try { host.Inspectors.RaiseNewInspector(this); }
                catch (Exception e) { host.ReportCallbackError("NewInspector handler", e); }
                window.LoadRibbon();
                if (Modal is bool && (bool)Modal)
                    window.ShowDialog();
                else
                {
                    window.Show();
                    host.Activated(this);
                    Host.ActivateWindow(window);
                }
            });
        }

        public void Activate()
        {
            if (!IsOpen)
                return;
            Host.S.Activated(this);
            Host.Post(window, () => Host.ActivateWindow(window));
        }

        /// <summary>Closes the window; the Close event (InspectorEvents_10_Event) is raised.</summary>
        public void Close(OlInspectorClose SaveMode = OlInspectorClose.olDiscard)
        {
            if (IsOpen)
                Host.S.Ui(() => window.Close());
            else
                IsClosed = true;
        }

        internal void WindowClosed()
        {
            if (!IsOpen)
                return;
            try { closeHandlers?.Invoke(); }
            catch (Exception e) { Host.Current?.ReportCallbackError("Inspector Close handler", e); }
            IsOpen = false;
            IsClosed = true;
            Native.DestroyWindow(WindowHandle);
            Host h = Host.Current;
            if (h != null)
                h.Closed(this);
        }

        internal void UpdateCaption()
        {
            Host h = Host.Current;
            if (h == null || !IsOpen)
                return;
            string caption = h.UniqueCaption(this, BaseCaption());
            if (caption == Caption)
                return;
            Caption = caption;
            Native.SetWindowText(WindowHandle, caption);
            Host.Post(window, () => window.Text = caption);
        }

        internal void WindowMoved(Rectangle r)
        {
            if (IsOpen)
                Native.MoveWindow(WindowHandle, r.X, r.Y, r.Width, r.Height, 0);
        }

        private string BaseCaption()
        {
            string subject = item.Get("Subject");
            return (subject.Length == 0 ? "Untitled" : subject) + " - " + item.Kind;
        }

        internal bool IsOpen { get; private set; }
        internal bool IsClosed { get; private set; }

        // ---- Host-only members ----

        /// <summary>Host-only: the window (null until displayed).</summary>
        public Form Window { get { return window; } }

        /// <summary>Host-only: the window's handle in the user32 stand-in (what FindWindow with
        /// this Caption returns); zero until displayed.</summary>
        public IntPtr WindowHandle { get; private set; }

        /// <summary>Host-only: owner of the shared calendar the item is in; null for the user's own
        /// calendar or for items that aren't appointments.</summary>
        public string CalendarOwner { get { return item.CalendarOwner; } }

        /// <summary>Host-only: the text of the window's calendar pane (child id 514): "Calendar"
        /// for the user's own calendar, else the owner's name.</summary>
        public string CalendarName { get { return item.CalendarOwner ?? "Calendar"; } }

        /// <summary>Host-only: ids of the ribbon buttons the add-in put in this window.</summary>
        public string[] RibbonButtonIds { get { return Ribbon.ButtonIds; } }

        /// <summary>Host-only: clicks a ribbon button as a user would: its onAction is called
        /// with this window's control. Throws if the button is missing, hidden or disabled, and
        /// passes on what onAction throws.</summary>
        public void ClickRibbonButton(string id) { Host.S.Ui(() => Ribbon.Click(id)); }

        /// <summary>Host-only: whether the button shows (its own and its group's visibility, as
        /// last queried: at load and on each Invalidate).</summary>
        public bool RibbonButtonVisible(string id) { return Ribbon.Button(id).Shown; }

        public bool RibbonButtonEnabled(string id) { return Ribbon.Button(id).Enabled; }

        public string RibbonButtonLabel(string id) { return Ribbon.Button(id).Label; }

        public string RibbonButtonSupertip(string id) { return Ribbon.Button(id).Supertip; }

        public bool RibbonButtonHasImage(string id) { return Ribbon.Button(id).Image != null; }

        private RibbonView Ribbon
        {
            get
            {
                if (window == null)
                    throw new InvalidOperationException("The item window isn't displayed.");
                return window.Ribbon;
            }
        }
    }

    /// <summary>The item window.</summary>
    internal sealed class InspectorWindow : Form
    {
        private readonly ItemCore item;
        private readonly TextBox subject, location, body;
        private bool updating;

        public RibbonView Ribbon { get; private set; }

        public InspectorWindow(Inspector inspector, ItemCore item)
        {
            this.item = item;
            Text = inspector.Caption;
            Size = new Size(760, 560);
            StartPosition = FormStartPosition.Manual;
            int n = Host.S.Inspectors.Count;
            Location = new Point(120 + 30 * (n % 8), 80 + 30 * (n % 8));
            Font = new Font(FontFamily.GenericSansSerif, 9f);

            body = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Dock = DockStyle.Fill };
            var fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(6) };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            subject = AddField(fields, "Subject:");
            if (item.HasLocation)
                location = AddField(fields, "Location:");
            fields.Controls.Add(new Label { Text = "Body:", AutoSize = true, Anchor = AnchorStyles.Left });

            Ribbon = new RibbonView(inspector, item.RibbonId);

            // Docked from the last added (top) down; the body fills what is left.
            Controls.Add(body);
            Controls.Add(fields);
            if (item.Kind == "Appointment")
                Controls.Add(new Label
                {
                    Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft,
                    Padding = new Padding(6, 0, 0, 0), BackColor = Color.FromArgb(230, 236, 245),
                    Text = item.CalendarOwner == null ? "In your calendar" : "In the shared calendar of " + item.CalendarOwner
                });
            Controls.Add(Ribbon.Panel);

            subject.Text = item.Get("Subject");
            if (location != null)
                location.Text = item.Get("Location");
            body.Text = item.Get("Body");
            subject.TextChanged += (s, e) => FromWindow("Subject", subject);
            if (location != null)
                location.TextChanged += (s, e) => FromWindow("Location", location);
            body.TextChanged += (s, e) => FromWindow("Body", body);
            item.Changed += OnItemChanged;

            // The body has the focus, so text the add-in pastes (Ctrl+V) lands there.
            ActiveControl = body;
            Activated += (s, e) => { Host h = Host.Current; if (h != null) h.Activated(inspector); };
            Move += (s, e) => inspector.WindowMoved(Bounds);
            Resize += (s, e) => inspector.WindowMoved(Bounds);
            FormClosed += (s, e) =>
            {
                item.Changed -= OnItemChanged;
                inspector.WindowClosed();
            };
        }

        private static TextBox AddField(TableLayoutPanel table, string label)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            var box = new TextBox { Dock = DockStyle.Fill };
            table.Controls.Add(box);
            return box;
        }

        public void LoadRibbon() { Ribbon.Load(); }

        private void FromWindow(string name, TextBox box)
        {
            if (!updating)
                item.Set(name, box.Text, true);
        }

        private void OnItemChanged(string name)
        {
            TextBox box = name == "Subject" ? subject : name == "Location" ? location : name == "Body" ? body : null;
            if (box == null)
                return;
            Host.Post(this, () =>
            {
                updating = true;
                try { box.Text = item.Get(name); }
                finally { updating = false; }
            });
        }
    }
}
