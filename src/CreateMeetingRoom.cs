/*
 * A dialog that takes a meeting name, a custom URL and an audio profile, and creates a meeting
 * room on the server through Remoting. When it is shown, it checks the user's XML config file and
 * the server, then runs ShowDialogWorker on a pool thread behind a loading spinner. That worker
 * logs in (toolbar case) and fills the audio list on the UI thread. OK copies the control values
 * into fields, runs CreateRoom on a pool thread and blocks on the static _go event until it
 * finishes. On success the meeting lists are refreshed and the room goes to the ribbon's open
 * appointment, back to the owner form, or into a new appointment.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Threading;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace ConnectOutlookAddIn
{
    public partial class CreateMeetingRoom : System.Windows.Forms.Form
    {

        /// <summary>
        /// Host taken from session.CurrentServer on each showing; an empty value closes the dialog.
        /// </summary>
        private string server = string.Empty;
        /// <summary>
        /// Set only after a room is created; the link handler reads it after calling btnOK_Click.
        /// </summary>
        private bool bMeetingCreated = false;

        /// <summary>
        /// Static, so every instance shares it; being auto-reset, each Set releases one waiting
        /// thread and the event then closes again.
        /// </summary>
        private static EventWaitHandle _go = new AutoResetEvent(false);

        private bool bIsRibbon = false;
        /// <summary>
        /// When true, showing the form logs in with the registry credentials and names the config
        /// file after the registry user name; otherwise the session's login name is used.
        /// </summary>
        public bool bIsToolbar = false;
        /// <summary>
        /// Keeps the config error box to one appearance per instance, even across repeated
        /// showings.
        /// </summary>
        public bool bMsgBoxShown = false;
        /// <summary>
        /// Written by CreateRoom on a pool thread and read by btnOK_Click after _go is signalled.
        /// </summary>
        bool result = false;
        /// <summary>
        /// Copies of control values taken on the UI thread, so CreateRoom never touches the
        /// controls.
        /// </summary>
        string cbxAudioSelectedItem;
        string strMeetingName;
        string strCustomURL;

        private delegate void DrawLoadingCircleDelegate();
        /// <summary>
        /// Holds whichever background job is running, ShowDialogWorker or CreateRoom;
        /// DrawCircleCallback calls EndInvoke on it.
        /// </summary>
        private DrawLoadingCircleDelegate iDrawLoadingCircle;

        private delegate void UpdateUIDelegate();

        private delegate void populateAudioDelegate();
        private delegate void closeDialogDelegate();

        private delegate void createRoomDelegate();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        public CreateMeetingRoom()
        {
            InitializeComponent();
            // The window exists before the first Show. Mono makes it during Show and raises
            // VisibleChanged before it counts the window as this thread's, so the worker started
            // there saw no InvokeRequired and filled the controls off the UI thread.
            CreateHandle();
        }

        /// <summary>
        /// When true and there is no owner, a created room fills the appointment in the active
        /// inspector; it is reset after that use.
        /// </summary>
        public bool BIsRibbon
        {
            get { return bIsRibbon; }
            set { bIsRibbon = value; }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Re-hides the info box's caret after each message.
            HideCaret(this.tbxCreateMeetingInfo.Handle);
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            result = true;
            bMeetingCreated = false;
            Session session = Session.GetSession();
            Remoting rManager = new Remoting();

            // A name of only whitespace is rejected, but the untrimmed text is what gets sent.
            if (String.IsNullOrEmpty(tbxName.Text.Trim()))
            {
                MessageBox.Show(session.LoadStringFromResource("EnterMeetingName"), "Adobe Connect Outlook Add-in");
                return;
            }

            try
            {
                panel1.Visible = true;
                loadingCircleMacOSX.Active = true;
                loadingCircleMacOSX.Visible = true;

                iDrawLoadingCircle = new DrawLoadingCircleDelegate(CreateRoom);
                // Throws NullReferenceException if nothing is selected, and the catch below
                // reports it.
                cbxAudioSelectedItem = cbxAudio.SelectedItem.ToString();
                strMeetingName = tbxName.Text;
                strCustomURL = tbxRoomName.Text.Trim();

                // CreateRoom runs on a pool thread while this thread blocks until CreateRoom's
                // finally block sets _go.
                iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);
                _go.WaitOne();

                // False when the server refused or CreateRoom threw; the dialog stays open for
                // another try.
                if (!result)
                    return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(session.LoadStringFromResource("ErrorCreatingMeeting"), "Adobe Connect Outlook Add-in");
                TextFileLogger logger = new TextFileLogger();
                logger.LogError(ex);
                return;
            }

            bMeetingCreated = true;
            session.PopulateMeetingsWithFolders(rManager.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(rManager.GetUserMeetings());
            // The new room is looked up by the typed name in the refreshed list.
            session.CurrentRoom = session.GetMeeting(tbxName.Text);

            // With an owner, the owner path wins even if BIsRibbon is set; the ribbon path needs
            // both no owner and BIsRibbon true.
            if (Owner != null || BIsRibbon)
            {
                if (Owner == null && BIsRibbon)
                {
                    Hide();

                    //user might have renamed the meeting..update our list.
                    session.PopulateMeetingsWithFolders(rManager.GetUserMeetingsWithFolders());
                    session.CombineMeetingsList(rManager.GetUserMeetings());
                    Outlook.Application application = Globals.ThisAddIn.Application.ActiveExplorer().Application;
                    // Expects the active inspector to hold an appointment; any other item type
                    // makes this cast throw.
                    Outlook.AppointmentItem oAppointment = (Outlook.AppointmentItem)application.ActiveInspector().CurrentItem;

                    // Set the appointment subject, location and body text.
                    oAppointment.Subject = session.LoadStringFromResource("MeetingInvitationSubjectText") + tbxName.Text;
                    oAppointment.Body = session.CreateDefaultInvitationForMeeting(tbxName.Text);
                    oAppointment.Location = tbxName.Text;
                    // Cleared so that the next showing uses the owner or new-appointment path
                    // unless BIsRibbon is set again.
                    BIsRibbon = false;
                }
                else
                {
                    Hide();
                    // Forms are told apart by caption: when the owner is the customize-invitations
                    // form, session.bCreateRoomHelper is set before that form is shown again.
                    if (Owner.Text == Globals.ThisAddIn.customizeInvitations.Text)
                    {
                        session.bCreateRoomHelper = true;

                    }
                    Owner.Show();
                }
                return;

            }

            Hide();

            //user might have renamed the meeting..update our list.
            session.PopulateMeetingsWithFolders(rManager.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(rManager.GetUserMeetings());

            // With no owner and no ribbon, a new appointment is created and shown modelessly, with
            // the room name in subject, body and location.
            Outlook.Application oApp = new Outlook.Application();
            Outlook.AppointmentItem appt = (Outlook.AppointmentItem)oApp.CreateItem(Outlook.OlItemType.olAppointmentItem);

            // Set the appointment subject, location and body text.
            appt.Subject = session.LoadStringFromResource("MeetingInvitationSubjectText") + tbxName.Text;
            appt.Body = session.CreateDefaultInvitationForMeeting(tbxName.Text);
            appt.Location = tbxName.Text;

            appt.Display(false);

        }


        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateMeetingRoom_VisibleChanged(object sender, System.EventArgs e)
        {
            Session session = Session.GetSession();

            // VisibleChanged also fires on Hide; only becoming visible loads anything.
            if (this.Visible)
            {
                XmlDocument configDoc = new XmlDocument();

                if (bIsToolbar)
                {
                    session.SFile = Session.GetUserDataPath() + "\\" + session.GetUserNameFromRegistry() + ".xml";
                }
                else
                {
                    session.SFile = Session.GetUserDataPath() + "\\" + session.SLoginName + ".xml";
                }


                // A missing file and an empty server both end with the same message and a Close,
                // which FormClosing turns into a hide.
                if (!System.IO.File.Exists(session.SFile))
                {
                    if (!bMsgBoxShown)
                    {
                        MessageBox.Show(Session.GetSession().LoadStringFromResource("ConfigFileInitError"), "Adobe Connect Outlook Add-in");
                    }
                    bMsgBoxShown = true;
                    this.Close();
                    return;
                }
                else
                {
                    // Load throws if the file is not well-formed XML.
                    configDoc.Load(session.SFile);
                    server = session.CurrentServer;
                }

                if (String.IsNullOrEmpty(server))
                {

                    if (!bMsgBoxShown)
                    {
                        MessageBox.Show(Session.GetSession().LoadStringFromResource("ConfigFileInitError"), "Adobe Connect Outlook Add-in");
                    }
                    bMsgBoxShown = true;
                    this.Close();
                    return;
                }

                panel1.Visible = true;
                loadingCircleMacOSX.Active = true;
                loadingCircleMacOSX.Visible = true;

                // The spinner stays up until ShowDialogWorker returns and DrawCircleCallback hides
                // it on the UI thread.
                iDrawLoadingCircle = new DrawLoadingCircleDelegate(ShowDialogWorker);
                iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);

            }

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {

            // Close here becomes a hide in FormClosing; with an owner, the owner is shown before
            // this form hides.
            if (this.Owner == null)
            {
                this.Close();
            }
            else
            {
                this.Owner.Show();
                this.Hide();
            }


        }

        private void lblCreateManageMeeting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            Session session = Session.GetSession();

            // Runs the full OK flow, including its validation and wait; the edit page opens only
            // if a room was created.
            btnOK_Click(sender, e);
            if (bMeetingCreated)
            {
                System.Threading.Thread.Sleep(500);
                // The edit URL is built from the session's host, account id, user id,
                // StrSCOMeetingID and cookie, always over http, and Process.Start hands it to the
                // default handler.
                string sUrl = "http://" + session.SHost + "/admin/meeting/sco/edit?account-id=" + session.AccountID + "&current-principal-id=" + session.SUserID +
                                 "&sco-id=" + session.StrSCOMeetingID + "&session=" + session.SCookie;
                System.Diagnostics.Process.Start(sUrl);
                return;
            }
        }

        private void CreateMeetingRoom_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close only hides the form, which is reused, so its fields keep their values
            // between showings. An exit or shutdown closes it.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
        }

        /// <summary>
        /// Runs on a pool thread. In the toolbar case it logs in with the registry credentials
        /// before it sets the session flags and fills the meeting lists; a failed login closes the
        /// dialog.
        /// </summary>
        private void ShowDialogWorker()
        {
            Session session = Session.GetSession();
            Remoting rManager = new Remoting();
            try
            {
                if (bIsToolbar)
                {
                    if (!rManager.LogIn(session.GetUserNameFromRegistry(), session.GetUserPasswordFromRegistry(), server))
                    {
                        CloseDialog();
                        return;
                    }
                    session.BIsAdminServer = false;
                    session.bIsLoggedIn = true;
                    session.SLoginName = session.GetUserNameFromRegistry();
                    session.PopulateMeetingsWithFolders(rManager.GetUserMeetingsWithFolders());
                    session.CombineMeetingsList(rManager.GetUserMeetings());
                }

                // Marshals itself onto the UI thread.
                PopulateAudioUI();
            }
            catch (Exception)
            {
                // Covers login, meeting list and audio profile failures alike.
                MessageBox.Show(session.LoadStringFromResource("PopulateAudioProfilesError"), "Adobe Connect Outlook Add-in");
                CloseDialog();
                return;
            }
        }

        private void DrawCircleCallback(IAsyncResult ar)
        {
            // Runs on the pool thread after the job ends; EndInvoke pairs the BeginInvoke.
            // CreateRoom sets _go before it returns, so the UI thread is free by the time the
            // Invoke below hides the spinner.
            iDrawLoadingCircle.EndInvoke(ar);
            this.Invoke(new UpdateUIDelegate(UpdateUI));
        }

        private void UpdateUI()
        {
            panel1.Visible = false;
            loadingCircleMacOSX.Visible = false;
            loadingCircleMacOSX.Active = false;
        }

        private void PopulateAudioUI()
        {
            Session session = Session.GetSession();
            Remoting rManager = new Remoting();
            // Re-enters on the UI thread through Invoke and returns.
            if (this.InvokeRequired == true)
            {
                populateAudioDelegate pAudio = new populateAudioDelegate(PopulateAudioUI);
                this.Invoke(pAudio);
                return;
            }

            // The fields are cleared on each showing because the form instance is reused.
            tbxName.Text = string.Empty;
            tbxRoomName.Text = String.Empty;
            tbxServer.Text = "http://" + server + "/";
            cbxAudio.Items.Clear();


            // Fills session.audioProfiles. Its keys follow the localized None entry in the list,
            // so Items[0], None, is the default choice.
            session.PopulateAudioProfiles(rManager.GetAudioProfiles());
            cbxAudio.Items.Add(session.LoadStringFromResource("None"));
            foreach (KeyValuePair<string, AudioProfile> profile in session.audioProfiles)
            {
                cbxAudio.BeginUpdate();
                cbxAudio.Items.Add(profile.Key);
                cbxAudio.EndUpdate();
            }
            cbxAudio.SelectedItem = cbxAudio.Items[0];
        }

        private void CloseDialog()
        {
            // Close is marshalled the same way; called from code it reports UserClosing, so
            // FormClosing only hides the form.
            if (this.InvokeRequired == true)
            {
                closeDialogDelegate d = new closeDialogDelegate(CloseDialog);
                this.Invoke(d);
                return;
            }
            this.Close();
        }

        private void CreateRoom()
        {
            Session session = Session.GetSession();
            Remoting rManager = new Remoting();

            try
            {
                // The localized None text means no audio; any other selection is a display name
                // used as the key into session.audioProfiles for the profile id.
                if (cbxAudioSelectedItem != session.LoadStringFromResource("None"))
                {
                    result = rManager.CreateMeeting(strMeetingName, strCustomURL, session.audioProfiles[cbxAudioSelectedItem].sProfileID);
                }
                else
                {
                    result = rManager.CreateMeeting(strMeetingName, strCustomURL);
                }
            }
            catch (Exception ex)
            {
                // The UI thread waits on _go, so a failure is reported here and counts as no room.
                result = false;
                MessageBox.Show(session.LoadStringFromResource("ErrorCreatingMeeting"), "Adobe Connect Outlook Add-in");
                TextFileLogger logger = new TextFileLogger();
                logger.LogError(ex);
            }
            finally
            {
                // Set in finally so that btnOK_Click is released whether CreateMeeting returns or
                // throws.
                _go.Set();
            }
        }

        private void CreateMeetingRoom_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session session = Session.GetSession();
            try
            {
                // The guide lookup matches the welcome screen: the PDF opens from the folder of
                // the assembly that holds Session, and a failure shows the exception text.
                string sPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                string sFilename = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                System.Diagnostics.Process.Start(sPath + @"\" + sFilename);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, session.LoadStringFromResource("ExceptionOccurred"));
            }
        }

    }
}
