/*
 * Wraps an item window's inspector and forwards its Close event once, as this object's Close,
 * after detaching from the inspector. ThisAddIn uses this to drop the window from its tracked
 * list.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// An open item window that the add-in tracks; raises Close when its inspector closes.
    /// </summary>
    public class OutlookInspector
    {
        private Outlook.Inspector m_Window;

        public event EventHandler Close;

        public OutlookInspector(Outlook.Inspector inspector)
        {
            m_Window = inspector;
            ((Outlook.InspectorEvents_10_Event)m_Window).Close += OutlookInspectorWindow_Close;
        }

        /// <summary>
        /// FindOutlookInspector compares windows with this property by reference.
        /// </summary>
        public Outlook.Inspector Window
        {
            get { return m_Window; }
        }

        private void OutlookInspectorWindow_Close()
        {
            ((Outlook.InspectorEvents_10_Event)m_Window).Close -= OutlookInspectorWindow_Close;
            if (Close != null)
                Close(this, EventArgs.Empty);
        }
    }
}
