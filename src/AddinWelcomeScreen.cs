/*
 * A top-most welcome dialog. On OK it can record that the user no longer wants it shown, then it
 * reveals the first form it owns. A close by the user only hides it, and F1 opens the user guide
 * PDF from the add-in's folder.
 */
using System;
using System.Windows.Forms;

namespace ConnectOutlookAddIn
{
    public partial class AddinWelcomeScreen : System.Windows.Forms.Form
    {
        public AddinWelcomeScreen()
        {
            InitializeComponent();
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // When the box is checked, the opt-out is written to three places: the XML config, the
            // session flag and the registry.
            if (chbDontshow.Checked)
            {
                Session session = Session.GetSession();

                XMLConfig.SetWelcomeScreenToXML(ref session.config, true);
                session.bAdminShowWelcomeScreen = false;
                session.SaveDisplayWelcomeScreenFlagToRegistry();
            }
            Hide();
            // Expects at least one owned form; with none, OwnedForms[0] throws
            // IndexOutOfRangeException.
            this.OwnedForms[0].Show();
        }


        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Hide();
        }

        private void AddinWelcomeScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close only hides the screen, so the same instance can be shown again; an
            // application exit or a system shutdown goes through.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
        }

        private void AddinWelcomeScreen_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session session = Session.GetSession();
            try
            {
                // CodeBase is a file URI, and LocalPath turns it into a disk path, so the guide is
                // looked up in the folder of the assembly that holds Session.
                string sPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                string sFilename = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                System.Diagnostics.Process.Start(sPath + @"\" + sFilename);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, session.LoadStringFromResource("ExceptionOccurred"));
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Re-hides the caret after each message the form handles, so clicks in the read-only
            // text box leave no visible caret.
            HideCaret(this.tbxWelcomeInfo.Handle);
        }

    }
}
