// Stand-in for the Outlook interop library's Explorer (the main window), for running and
// testing the add-in here, with the WinForms window that shows it: a menu to open items, and
// the command bars the add-in adds, each shown as a toolbar kept in sync with its buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public class Explorer
    {
        private readonly ExplorerWindow window;

        internal Explorer(Application application)
        {
            Application = application;
            CommandBars = new CommandBars();
            window = new ExplorerWindow(this);
            WindowHandle = Native.CreateTopLevel(Caption, window.Bounds);
        }

        public Application Application { get; private set; }
        /// <summary>
        /// In this stub the caption is a fixed string, whereas the real Explorer's Caption reports
        /// the window's current title.
        /// </summary>
        public string Caption { get { return "Inbox - Mail"; } }
        public CommandBars CommandBars { get; private set; }

        /// <summary>Shows the main window (Run() does too).</summary>
        public void Activate()
        {
            Host.S.Ui(() =>
            {
                window.Show();
                Host.ActivateWindow(window);
                Host.S.ExplorerActivated();
            });
        }

        public void Display() { Activate(); }

        /// <summary>Closes the main window, which ends the host.</summary>
        public void Close() { Host.Quit(); }

        internal void Shutdown()
        {
            Native.DestroyWindow(WindowHandle);
            if (!window.IsDisposed && !window.HasClosed)
            {
                window.Close();
                if (!window.IsDisposed)
                    window.Dispose();
            }
        }

        // ---- Host-only members ----

        /// <summary>Host-only: the main window.</summary>
        public Form Window { get { return window; } }

        /// <summary>Host-only: the main window's handle in the user32 stand-in.</summary>
        public IntPtr WindowHandle { get; private set; }

        /// <summary>Host-only: every button on every command bar, in order, shown or not.</summary>
        public IList<CommandBarButton> CommandBarButtons
        {
            get
            {
                return CommandBars.Cast<CommandBar>()
                    .SelectMany(bar => bar.Controls.Cast<CommandBarControl>())
                    .OfType<CommandBarButton>().ToList();
            }
        }

        /// <summary>Host-only: captions of the toolbar buttons the window shows now (visible bars,
        /// visible buttons), read from the window's toolbars.</summary>
        public string[] ToolbarButtonCaptions
        {
            get { return window.ToolbarItems().Where(i => i.Available).Select(i => i.Text).ToArray(); }
        }

        /// <summary>Host-only: clicks the shown toolbar button with this caption, as a user would.
        /// Throws if none shows or it's disabled; passes on what the Click handlers throw.</summary>
        public void ClickToolbarButton(string caption)
        {
            Host.S.Ui(() =>
            {
                ToolStripItem item = window.ToolbarItems().FirstOrDefault(i => i.Available && i.Text == caption);
                if (item == null)
                    throw new ArgumentException("No toolbar button '" + caption + "' shows.");
                if (!item.Enabled)
                    throw new InvalidOperationException("The toolbar button '" + caption + "' is disabled.");
                ((CommandBarControl)item.Tag).Execute();
            });
        }
    }

    /// <summary>The main window.</summary>
    internal sealed class ExplorerWindow : Form
    {
        private readonly Explorer explorer;
        private readonly FlowLayoutPanel toolbars;
        private readonly HashSet<CommandBar> watched = new HashSet<CommandBar>();

        public ExplorerWindow(Explorer explorer)
        {
            this.explorer = explorer;
            Text = explorer.Caption;
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(20, 20);
            Font = new Font(FontFamily.GenericSansSerif, 9f);

            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("New &appointment", null, (s, e) => NewItem(OlItemType.olAppointmentItem));
            file.DropDownItems.Add("New &mail", null, (s, e) => NewItem(OlItemType.olMailItem));
            file.DropDownItems.Add("New &task", null, (s, e) => NewItem(OlItemType.olTaskItem));
            file.DropDownItems.Add("&Open appointment in a shared calendar...", null, (s, e) => OpenShared());
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Add(file);
            MainMenuStrip = menu;

            toolbars = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                FlowDirection = FlowDirection.TopDown, WrapContents = false
            };
            var inbox = new Label
            {
                Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = Color.White,
                Text = "Inbox\r\n\r\nThis window stands in for the mail client's main window.\r\n" +
                       "File opens new appointments, mails and tasks, and appointments in a calendar " +
                       "another person shared with you."
            };
            // Docked from the last added (top) down; the inbox fills what is left.
            Controls.Add(inbox);
            Controls.Add(toolbars);
            Controls.Add(menu);

            explorer.CommandBars.Changed += (s, e) => Host.Post(this, SyncToolbars);
            Activated += (s, e) => { Host h = Host.Current; if (h != null) h.ExplorerActivated(); };
            Shown += (s, e) =>
            {
                Host.ActivateWindow(this);
                Host h = Host.Current;
                if (h != null)
                    h.ExplorerActivated();
            };
            FormClosed += (s, e) =>
            {
                HasClosed = true;
                Host.Quit();
            };
        }

        public bool HasClosed { get; private set; }

        public IEnumerable<ToolStripItem> ToolbarItems()
        {
            return toolbars.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>());
        }

        /// <summary>One toolbar per visible command bar, one button per control.</summary>
        private void SyncToolbars()
        {
            toolbars.SuspendLayout();
            foreach (Control c in toolbars.Controls.Cast<Control>().ToArray())
                c.Dispose();
            toolbars.Controls.Clear();
            foreach (CommandBar bar in explorer.CommandBars)
            {
                if (watched.Add(bar))
                    bar.Changed += (s, e) => Host.Post(this, SyncToolbars);
                if (!bar.Visible)
                    continue;
                var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Visible, Dock = DockStyle.None, AutoSize = true, ShowItemToolTips = true };
                foreach (CommandBarControl control in bar.Controls)
                {
                    var item = new ToolStripButton(control.Caption)
                    {
                        Tag = control, Enabled = control.Enabled, Available = control.Visible,
                        ToolTipText = control.TooltipText.Length > 0 ? control.TooltipText : control.Caption,
                        DisplayStyle = ToolStripItemDisplayStyle.Text
                    };
                    item.Click += (s, e) => ClickFromWindow(control);
                    strip.Items.Add(item);
                }
                toolbars.Controls.Add(strip);
            }
            toolbars.ResumeLayout(true);
        }

        private static void ClickFromWindow(CommandBarControl control)
        {
            try { control.Execute(); }
            catch (Exception e) { Host.S.ReportCallbackError("Click of toolbar button " + control.Caption, e); }
        }

        private static void NewItem(OlItemType type)
        {
            object item = Host.S.Application.CreateItem(type);
            ((IHostItem)item).GetOrMakeInspector().Display(false);
        }

        private void OpenShared()
        {
            string name = AskName();
            if (!string.IsNullOrEmpty(name))
                Host.S.Application.OpenSharedCalendarAppointment(name);
        }

        private string AskName()
        {
            using (var dialog = new Form
            {
                Text = "Open shared calendar", FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(380, 110),
                MinimizeBox = false, MaximizeBox = false, Font = Font
            })
            {
                var label = new Label { Text = "Whose calendar? (the person's name)", Location = new Point(12, 12), AutoSize = true };
                var box = new TextBox { Location = new Point(12, 36), Width = 356 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(212, 72) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(293, 72) };
                dialog.Controls.AddRange(new Control[] { label, box, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                return dialog.ShowDialog(this) == DialogResult.OK ? box.Text.Trim() : null;
            }
        }
    }
}
