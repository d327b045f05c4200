// Host example: does the mail client's part with the Outlook stand-in (stubs/Outlook): starts the
// client, loads the add-in as the client would (ThisAddIn with the Application, its ribbon
// object, then its startup) and runs the client's main window.
//
//   mono HostExample.exe [user-address [user-name]]
using System;
using ConnectOutlookAddIn;
using Outlook = Microsoft.Office.Interop.Outlook;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var application = new Outlook.Application();
        if (args.Length > 0)
            application.SetCurrentUser(args[0], args.Length > 1 ? args[1] : args[0]);

        application.ActiveExplorer().Display();

        var addIn = new ThisAddIn(application);
        application.RibbonExtensibility = addIn.CreateRibbonExtensibilityObject();
        addIn.ThisAddIn_Startup(application, EventArgs.Empty);
        application.Run();
        addIn.ThisAddIn_Shutdown(application, EventArgs.Empty);
    }
}
