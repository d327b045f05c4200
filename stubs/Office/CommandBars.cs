// Stand-in for the command bar (toolbar) types of the Office core interop library, for
// running and testing the add-in here. Plain objects: the Outlook stand-in shows each bar
// as a toolbar and follows the host-only Changed events to keep it in sync.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlCustom = 0, msoControlButton = 1, msoControlEdit = 2, msoControlDropdown = 3,
        msoControlComboBox = 4, msoControlButtonDropdown = 5, msoControlSplitDropdown = 6,
        msoControlOCXDropdown = 7, msoControlGenericDropdown = 8, msoControlGraphicDropdown = 9,
        msoControlPopup = 10
    }

    public enum MsoBarPosition
    {
        msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3, msoBarFloating = 4,
        msoBarPopup = 5, msoBarMenuBar = 6
    }

    public enum MsoButtonStyle
    {
        msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3,
        msoButtonIconAndWrapCaption = 7, msoButtonIconAndCaptionBelow = 11, msoButtonWrapCaption = 14,
        msoButtonIconAndWrapCaptionBelow = 15
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface _CommandBarButtonEvents_Event
    {
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    internal static class Arg
    {
        /// <summary>True when an optional interop argument was left out (null or Missing).</summary>
        public static bool Missing(object o) { return o == null || o is Missing; }
    }

    /// <summary>The command bars of one window (an explorer).</summary>
    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        /// <summary>Host-only: raised when a bar is added or deleted.</summary>
        public event EventHandler Changed;

        public int Count { get { return bars.Count; } }

        /// <summary>By name or by 1-based index; an unknown one throws, as the real one does.</summary>
        public CommandBar this[object Index]
        {
            get
            {
                if (Index is int)
                    return bars[(int)Index - 1];
                string name = Convert.ToString(Index);
                foreach (CommandBar bar in bars)
                    if (string.Equals(bar.Name, name, StringComparison.OrdinalIgnoreCase))
                        return bar;
                throw new ArgumentException("No command bar named '" + name + "'.");
            }
        }

        public CommandBar Add(object Name = null, object Position = null, object MenuBar = null, object Temporary = null)
        {
            string name = Arg.Missing(Name) ? "Custom " + (bars.Count + 1) : Convert.ToString(Name);
            foreach (CommandBar existing in bars)
                if (string.Equals(existing.Name, name, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("A command bar named '" + name + "' already exists.");
            var bar = new CommandBar(this, name,
                Arg.Missing(Position) ? MsoBarPosition.msoBarFloating : (MsoBarPosition)Convert.ToInt32(Position));
            bars.Add(bar);
            Changed?.Invoke(this, EventArgs.Empty);
            return bar;
        }

        internal void Remove(CommandBar bar)
        {
            bars.Remove(bar);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator GetEnumerator() { return bars.ToArray().GetEnumerator(); }
    }

    /// <summary>One toolbar. New bars are hidden until Visible is set, as in the real client.</summary>
    public class CommandBar
    {
        private readonly CommandBars parent;
        private string name;
        private bool visible;

        internal CommandBar(CommandBars parent, string name, MsoBarPosition position)
        {
            this.parent = parent;
            this.name = name;
            Position = position;
            Controls = new CommandBarControls(this);
        }

        /// <summary>Host-only: raised when the bar, or one of its controls, changes.</summary>
        public event EventHandler Changed;

        public CommandBarControls Controls { get; private set; }
        public MsoBarPosition Position { get; set; }
        public object Parent { get { return parent; } }

        public string Name
        {
            get { return name; }
            set { name = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        public void Delete() { parent.Remove(this); }

        internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>The controls of one command bar.</summary>
    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        internal CommandBarControls(CommandBar parent) { Parent = parent; }

        public CommandBar Parent { get; private set; }
        public int Count { get { return controls.Count; } }

        /// <summary>By 1-based index, or by caption.</summary>
        public CommandBarControl this[object Index]
        {
            get
            {
                if (Index is int)
                    return controls[(int)Index - 1];
                foreach (CommandBarControl c in controls)
                    if (c.Caption == Convert.ToString(Index))
                        return c;
                throw new ArgumentException("No control '" + Index + "'.");
            }
        }

        /// <summary>A left-out Type means a button, as in the real API. Before is a 1-based position.</summary>
        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            var type = Arg.Missing(Type) ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type);
            CommandBarControl control = type == MsoControlType.msoControlButton
                ? new CommandBarButton(Parent) : new CommandBarControl(Parent, type);
            if (!Arg.Missing(Id))
                control.Id = Convert.ToInt32(Id);
            if (!Arg.Missing(Parameter))
                control.Parameter = Convert.ToString(Parameter);
            int before = Arg.Missing(Before) ? 0 : Convert.ToInt32(Before);
            if (before >= 1 && before <= controls.Count)
                controls.Insert(before - 1, control);
            else
                controls.Add(control);
            Parent.OnChanged();
            return control;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
            Parent.OnChanged();
        }

        public IEnumerator GetEnumerator() { return controls.ToArray().GetEnumerator(); }
    }

    /// <summary>A control on a command bar.</summary>
    public class CommandBarControl
    {
        private string caption = "", tag = "", tooltipText = "";
        private bool enabled = true, visible = true;

        internal CommandBarControl(CommandBar parent, MsoControlType type)
        {
            Parent = parent;
            Type = type;
        }

        /// <summary>Host-only: raised when Caption, Enabled, Visible, Tag, TooltipText or Style change.</summary>
        public event EventHandler Changed;

        public CommandBar Parent { get; private set; }
        public MsoControlType Type { get; private set; }
        public int Id { get; internal set; }
        public string Parameter { get; set; }

        public string Caption { get { return caption; } set { caption = value ?? ""; OnChanged(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
        public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
        public string Tag { get { return tag; } set { tag = value ?? ""; OnChanged(); } }
        public string TooltipText { get { return tooltipText; } set { tooltipText = value ?? ""; OnChanged(); } }

        /// <summary>Does what a user click does (for a button: raises Click).</summary>
        public virtual void Execute() { }

        public void Delete(object Temporary = null) { Parent.Controls.Remove(this); }

        protected void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
            Parent.OnChanged();
        }
    }

    /// <summary>A button on a command bar.</summary>
    public class CommandBarButton : CommandBarControl, _CommandBarButtonEvents_Event
    {
        private MsoButtonStyle style = MsoButtonStyle.msoButtonAutomatic;

        internal CommandBarButton(CommandBar parent) : base(parent, MsoControlType.msoControlButton) { }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style { get { return style; } set { style = value; OnChanged(); } }

        /// <summary>Raises Click, as a user click does; a disabled button can't be clicked.</summary>
        public override void Execute()
        {
            if (!Enabled)
                throw new InvalidOperationException("The button '" + Caption + "' is disabled.");
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
        }
    }
}
