// Stand-in for the ribbon interfaces of the Office core interop library, for running and
// testing the add-in here. The Outlook stand-in renders the ribbon XML and calls back.
namespace Microsoft.Office.Core
{
    /// <summary>Implemented by an add-in that customizes the ribbon.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The control a ribbon callback is called for.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        /// <summary>The window (Outlook: Inspector or Explorer) the control is shown in.</summary>
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>Handed to the customUI onLoad callback.</summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }
}
