// Stand-in for the client's ribbon, for running and testing the add-in here: reads the
// customUI XML the add-in returns from GetCustomUI and shows its tab/group/button elements,
// calling the named callbacks on the add-in's ribbon object by reflection.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The add-in's ribbon object and the ribbons loaded from it, one per ribbon id.</summary>
    internal sealed class RibbonHost
    {
        private readonly Dictionary<string, LoadedRibbon> loaded = new Dictionary<string, LoadedRibbon>();

        public IRibbonExtensibility Extensibility { get; private set; }

        public void SetExtensibility(IRibbonExtensibility value)
        {
            Host host = Host.S;
            host.Ui(() =>
            {
                Extensibility = value;
                loaded.Clear();
                foreach (Inspector i in host.Inspectors.Open.ToArray())
                    ((InspectorWindow)i.Window).LoadRibbon();
            });
        }

        /// <summary>The ribbon for this id, loaded (GetCustomUI, then onLoad) the first time; null
        /// when there is no ribbon object or it adds nothing for this id.</summary>
        public LoadedRibbon Get(string ribbonId)
        {
            if (Extensibility == null)
                return null;
            LoadedRibbon r;
            if (!loaded.TryGetValue(ribbonId, out r))
            {
                r = LoadedRibbon.Load(Extensibility, ribbonId);
                loaded[ribbonId] = r;
                if (r != null)
                    r.CallOnLoad();
            }
            return r;
        }

        /// <summary>Re-queries the callbacks of every open item window (of one control, or all).</summary>
        public void Invalidate(string controlId)
        {
            Host host = Host.Current;
            if (host == null)
                return;
            foreach (Inspector i in host.Inspectors.Open.ToArray())
            {
                var w = (InspectorWindow)i.Window;
                Host.Post(w, () => w.Ribbon.Refresh(controlId));
            }
        }
    }

    internal sealed class LoadedRibbon
    {
        private readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

        public IRibbonExtensibility Target { get; private set; }
        public XElement Root { get; private set; }
        public RibbonUI UI { get; private set; }

        public static LoadedRibbon Load(IRibbonExtensibility target, string ribbonId)
        {
            string xml;
            try
            {
                xml = target.GetCustomUI(ribbonId);
                if (string.IsNullOrEmpty(xml))
                    return null;
                var root = XElement.Parse(xml);
                // Only the root's local name is checked here, while Office also requires the
                // customUI namespace and checks the XML against its schema, loading no
                // customization when either fails.
                if (root.Name.LocalName != "customUI")
                    throw new FormatException("The ribbon XML's root isn't customUI.");
                return new LoadedRibbon { Target = target, Root = root, UI = new RibbonUI() };
            }
            catch (Exception e)
            {
                Host.S.ReportCallbackError("GetCustomUI(\"" + ribbonId + "\")", Unwrap(e));
                return null;
            }
        }

        public void CallOnLoad()
        {
            string onLoad = Attr(Root, "onLoad");
            if (onLoad == null)
                return;
            try { Call(onLoad, UI); }
            catch (Exception e) { Host.S.ReportCallbackError("onLoad " + onLoad, e); }
        }

        /// <summary>The image named in an image attribute, from loadImage, asked once per name.
        /// Null when there's no loadImage, it throws or it returns no System.Drawing.Image.</summary>
        public Image LoadImage(string name)
        {
            Image image;
            if (images.TryGetValue(name, out image))
                return image;
            string loadImage = Attr(Root, "loadImage");
            if (loadImage != null)
            {
                try { image = Call(loadImage, name) as Image; }
                catch (Exception e) { Host.S.ReportCallbackError("loadImage " + loadImage + "(\"" + name + "\")", e); }
            }
            images[name] = image;
            return image;
        }

        /// <summary>Calls the named method of the ribbon object; what it throws comes out as is.</summary>
        public object Call(string method, params object[] args)
        {
            // Methods are matched by name and argument count among public and non-public instance
            // methods, while Office calls callbacks through COM's IDispatch, which reaches only
            // public methods.
            MethodInfo m = Target.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new MissingMethodException(Target.GetType().FullName, method);
            try
            {
                return m.Invoke(Target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public static string Attr(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a == null || a.Value.Length == 0 ? null : a.Value;
        }

        private static Exception Unwrap(Exception e)
        {
            return e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
        }
    }

    /// <summary>Handed to onLoad; Invalidate re-queries the callbacks in every open item window.</summary>
    internal sealed class RibbonUI : IRibbonUI
    {
        /// <summary>
        /// Here every open item window is posted a re-query at once, while Office re-asks the
        /// callbacks when the controls are next shown.
        /// </summary>
        public void Invalidate() { Host.S.Ribbons.Invalidate(null); }
        public void InvalidateControl(string ControlID) { Host.S.Ribbons.Invalidate(ControlID); }
    }

    internal sealed class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context, string tag)
        {
            Id = id;
            Context = context;
            Tag = tag;
        }

        public string Id { get; private set; }
        public object Context { get; private set; }
        public string Tag { get; private set; }
    }

    /// <summary>The ribbon of one item window: a row of groups per tab, each group a toolbar
    /// with one button per button element.</summary>
    internal sealed class RibbonView
    {
        internal sealed class ButtonState
        {
            public XElement Element;
            public GroupState Group;
            public ToolStripButton Item;
            public string Id, Label = "", Supertip = "", Screentip = "";
            public bool Visible = true, Enabled = true;
            public Image Image;
            public bool Shown { get { return Visible && Group.Visible; } }
        }

        internal sealed class GroupState
        {
            public XElement Element;
            public GroupBox Box;
            public ToolStrip Strip;
            public string Id;
            public bool Visible = true;
        }

        private readonly Inspector inspector;
        private readonly string ribbonId;
        private readonly List<GroupState> groups = new List<GroupState>();
        private readonly List<ButtonState> buttons = new List<ButtonState>();
        private LoadedRibbon ribbon;

        public RibbonView(Inspector inspector, string ribbonId)
        {
            this.inspector = inspector;
            this.ribbonId = ribbonId;
            Panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, FlowDirection = FlowDirection.TopDown, WrapContents = false,
                AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, BackColor = Color.FromArgb(245, 246, 247),
                Padding = new Padding(4)
            };
        }

        public FlowLayoutPanel Panel { get; private set; }

        public string[] ButtonIds { get { return buttons.Select(b => b.Id).ToArray(); } }

        public ButtonState Button(string id)
        {
            ButtonState b = buttons.FirstOrDefault(x => x.Id == id);
            if (b == null)
                throw new ArgumentException("No ribbon button '" + id + "' in " + inspector.Caption + ".");
            return b;
        }

        /// <summary>(Re)builds the ribbon from the add-in's XML and queries all callbacks.</summary>
        public void Load()
        {
            Panel.SuspendLayout();
            Panel.Controls.Clear();
            groups.Clear();
            buttons.Clear();
            ribbon = Host.S.Ribbons.Get(ribbonId);
            if (ribbon != null)
            {
                // Each tab gets its own row here, including one with an idMso, while Office adds
                // the groups of such a tab to the built-in tab of that name.
                foreach (XElement tab in Elements(ribbon.Root, "ribbon", "tabs", "tab"))
                {
                    Panel.Controls.Add(new Label
                    {
                        AutoSize = true, Font = new Font(Panel.Font, FontStyle.Bold),
                        Text = LoadedRibbon.Attr(tab, "label") ?? TabName(LoadedRibbon.Attr(tab, "idMso")) ?? LoadedRibbon.Attr(tab, "id") ?? "Tab"
                    });
                    var row = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = new Padding(0) };
                    foreach (XElement group in tab.Elements().Where(e => e.Name.LocalName == "group"))
                        row.Controls.Add(MakeGroup(group));
                    Panel.Controls.Add(row);
                }
                Refresh(null);
            }
            Panel.ResumeLayout(true);
        }

        private Control MakeGroup(XElement element)
        {
            var g = new GroupState { Element = element, Id = LoadedRibbon.Attr(element, "id") ?? LoadedRibbon.Attr(element, "idMso") };
            g.Strip = new ToolStrip
            {
                GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, Dock = DockStyle.None, AutoSize = true,
                Location = new Point(4, 18), ShowItemToolTips = true,
                RenderMode = ToolStripRenderMode.System
            };
            g.Strip.ImageScalingSize = new Size(16, 16);
            g.Box = new GroupBox { Margin = new Padding(2) };
            g.Box.Controls.Add(g.Strip);
            groups.Add(g);
            // Only button elements are built, at any depth, so a button inside a menu or
            // splitButton shows flat on the group's toolbar. Other controls Office shows, such as
            // toggleButton, checkBox, menu or dropDown, are left out in this stub.
            foreach (XElement e in element.Descendants().Where(e => e.Name.LocalName == "button"))
            {
                var b = new ButtonState { Element = e, Group = g, Id = LoadedRibbon.Attr(e, "id") ?? LoadedRibbon.Attr(e, "idMso") ?? "" };
                b.Item = new ToolStripButton { AutoSize = true, Margin = new Padding(2) };
                if (LoadedRibbon.Attr(e, "size") == "large")
                {
                    b.Item.TextImageRelation = TextImageRelation.ImageAboveText;
                    b.Item.ImageScaling = ToolStripItemImageScaling.None;
                }
                else
                {
                    b.Item.TextImageRelation = TextImageRelation.ImageBeforeText;
                    b.Item.ImageScaling = ToolStripItemImageScaling.SizeToFit;
                }
                b.Item.Click += (s, a) => ClickFromWindow(b);
                g.Strip.Items.Add(b.Item);
                buttons.Add(b);
            }
            return g.Box;
        }

        /// <summary>Re-queries the callbacks (of one control id, or all) and updates the window.
        /// The real client asks a window's callbacks when that window shows, so while they run
        /// the window is the active one (ActiveInspector/ActiveWindow).</summary>
        public void Refresh(string controlId)
        {
            if (ribbon != null)
                Host.AsActive(inspector, () => Query(controlId));
        }

        private void Query(string controlId)
        {
            foreach (GroupState g in groups)
                if (controlId == null || controlId == g.Id)
                {
                    g.Visible = GetBool(g.Element, g.Id, "visible", "getVisible");
                    g.Box.Text = GetString(g.Element, g.Id, "label", "getLabel") ?? "";
                }
            foreach (ButtonState b in buttons)
            {
                if (controlId != null && controlId != b.Id)
                    continue;
                b.Label = GetString(b.Element, b.Id, "label", "getLabel") ?? b.Id;
                b.Screentip = GetString(b.Element, b.Id, "screentip", "getScreentip") ?? "";
                b.Supertip = GetString(b.Element, b.Id, "supertip", "getSupertip") ?? "";
                b.Visible = GetBool(b.Element, b.Id, "visible", "getVisible");
                b.Enabled = GetBool(b.Element, b.Id, "enabled", "getEnabled");
                b.Image = GetImage(b);
                b.Item.Text = b.Label;
                b.Item.Image = b.Image;
                b.Item.DisplayStyle = b.Image != null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
                string title = b.Screentip.Length > 0 ? b.Screentip : b.Label;
                b.Item.ToolTipText = b.Supertip.Length > 0 ? title + "\n" + b.Supertip : title;
                b.Item.Available = b.Visible;
                b.Item.Enabled = b.Enabled;
            }
            foreach (GroupState g in groups)
            {
                g.Box.Visible = g.Visible;
                // Sized from its buttons: Mono's ToolStrip.PreferredSize is off before layout.
                int width = 0, height = 0;
                foreach (ToolStripItem i in g.Strip.Items)
                {
                    if (!i.Available)
                        continue;
                    Size p = i.GetPreferredSize(Size.Empty);
                    width += p.Width + i.Margin.Horizontal;
                    height = Math.Max(height, p.Height + i.Margin.Vertical);
                }
                g.Strip.Size = new Size(width + 8, height + 4);
                g.Box.Size = new Size(Math.Max(width + 16, 80), height + 28);
            }
        }

        /// <summary>Host-only test entry: the button must exist and show and be enabled.</summary>
        public void Click(string id)
        {
            ButtonState b = Button(id);
            if (!b.Shown)
                throw new InvalidOperationException("The ribbon button '" + id + "' is hidden.");
            if (!b.Enabled)
                throw new InvalidOperationException("The ribbon button '" + id + "' is disabled.");
            OnAction(b);
        }

        private void ClickFromWindow(ButtonState b)
        {
            try { OnAction(b); }
            catch (Exception e) { Host.S.ReportCallbackError("onAction of " + b.Id, e); }
        }

        private void OnAction(ButtonState b)
        {
            // A click in a window makes it the active one.
            Host.S.Activated(inspector);
            Host.ActivateWindow(inspector.Window);
            string onAction = LoadedRibbon.Attr(b.Element, "onAction");
            if (onAction != null)
                ribbon.Call(onAction, Control(b.Element, b.Id));
        }

        private IRibbonControl Control(XElement e, string id)
        {
            return new RibbonControl(id, inspector, LoadedRibbon.Attr(e, "tag") ?? "");
        }

        private string GetString(XElement e, string id, string attr, string callback)
        {
            string name = LoadedRibbon.Attr(e, callback);
            if (name == null)
                return LoadedRibbon.Attr(e, attr);
            try { return ribbon.Call(name, Control(e, id)) as string ?? LoadedRibbon.Attr(e, attr); }
            catch (Exception ex) { Host.S.ReportCallbackError(callback + " " + name + " of " + id, ex); return LoadedRibbon.Attr(e, attr); }
        }

        private bool GetBool(XElement e, string id, string attr, string callback)
        {
            string name = LoadedRibbon.Attr(e, callback);
            if (name == null)
            {
                string v = LoadedRibbon.Attr(e, attr);
                return v == null || !(v == "false" || v == "0");
            }
            try { return Convert.ToBoolean(ribbon.Call(name, Control(e, id))); }
            catch (Exception ex) { Host.S.ReportCallbackError(callback + " " + name + " of " + id, ex); return true; }
        }

        private Image GetImage(ButtonState b)
        {
            string getImage = LoadedRibbon.Attr(b.Element, "getImage");
            if (getImage != null)
            {
                try { return ribbon.Call(getImage, Control(b.Element, b.Id)) as Image; }
                catch (Exception ex) { Host.S.ReportCallbackError("getImage " + getImage + " of " + b.Id, ex); return null; }
            }
            string image = LoadedRibbon.Attr(b.Element, "image");
            return image != null ? ribbon.LoadImage(image) : null;
        }

        /// <summary>A built-in tab's name from its idMso: TabAppointment -> Appointment.</summary>
        private static string TabName(string idMso)
        {
            return idMso != null && idMso.StartsWith("Tab") && idMso.Length > 3 ? idMso.Substring(3) : idMso;
        }

        private static IEnumerable<XElement> Elements(XElement root, params string[] path)
        {
            IEnumerable<XElement> current = new[] { root };
            foreach (string name in path)
                current = current.SelectMany(e => e.Elements().Where(c => c.Name.LocalName == name));
            return current;
        }
    }
}
