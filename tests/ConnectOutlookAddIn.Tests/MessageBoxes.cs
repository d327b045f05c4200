using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ConnectOutlookAddIn.Tests
{
    /// <summary>
    /// Closes every message box the add-in opens, on whichever thread, and records its text.
    /// </summary>
    static class MessageBoxes
    {
        static readonly List<string> shown = new List<string>();
        static readonly HashSet<Form> closed = new HashSet<Form>();
        static readonly FieldInfo textField = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
            .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The button pressed in the next boxes that ask a question.</summary>
        public static DialogResult Answer = DialogResult.No;

        static MessageBoxes()
        {
            new Thread(Watch) { IsBackground = true }.Start();
        }

        /// <summary>Returns the texts shown since the last call, waiting for at least one when asked to.</summary>
        public static string[] Take(int atLeast = 0)
        {
            for (int i = 0; i < 400 && Count() < atLeast; i++)
                Thread.Sleep(50);
            lock (shown)
            {
                string[] texts = shown.ToArray();
                shown.Clear();
                return texts;
            }
        }

        static int Count()
        {
            lock (shown) return shown.Count;
        }

        static void Watch()
        {
            while (true)
            {
                Thread.Sleep(50);
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch { continue; }
                foreach (Form form in forms.Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated && f.Visible))
                {
                    // Answered again on each pass until it closes: an answer given while the box
                    // still starts up can be lost.
                    if (closed.Add(form))
                        lock (shown) shown.Add((string)textField.GetValue(form));
                    DialogResult answer = form.Controls.Count > 1 ? Answer : DialogResult.OK;
                    form.BeginInvoke((MethodInvoker)delegate { form.DialogResult = answer; });
                }
            }
        }
    }
}
