using System;
using System.IO;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Appends errors to a log file in the add-in's user data folder.
    /// </summary>
    class TextFileLogger
    {
        public void LogError(Exception ex)
        {
            string path = Path.Combine(Session.GetUserDataPath(), "error.log");
            File.AppendAllText(path, DateTime.Now + " " + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine);
        }
    }
}
