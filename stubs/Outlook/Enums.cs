// Stand-in for the enums and delegates of the Outlook interop library, for running and testing
// the add-in here. Values are those of the real library.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4,
        olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7
    }

    public enum OlAccountType
    {
        olExchange = 0, olImap = 1, olPop3 = 2, olHttp = 3, olEas = 4, olOtherAccount = 5
    }

    public enum OlInspectorClose
    {
        olSave = 0, olDiscard = 1, olPromptForSave = 2
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public delegate void InspectorEvents_10_CloseEventHandler();

    /// <summary>The inspector's events. The add-in casts an Inspector to this to hook Close
    /// (Inspector itself has a Close method), as with the real library.</summary>
    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }
}
