/*
 * Shows the user's meeting rooms in a tree and turns the room they pick into an Outlook
 * appointment invitation. On show, the form reads the default server from the user's config file
 * and starts a spinner. It then runs the login and the meeting download on a thread-pool thread
 * through a delegate's BeginInvoke. The tree is filled on the form's thread through Invoke. Two
 * public flags select the mode: isDelegate chooses the delegated-rooms list over the folder tree,
 * and ribbonFlag chooses between creating a new appointment and filling the one open in the active
 * inspector. bClosedDialogFlag is shared with the worker callback so that UI updates are skipped
 * once the form has closed.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ConnectOutlookAddIn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    public partial class InvitationsMeetingRooms : System.Windows.Forms.Form
    {
        /// <summary>
        /// Win32 caret calls on the rich text box's window handle; callers ignore the returned
        /// value.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern long ShowCaret(IntPtr hwnd);

        /// <summary>
        /// After normal handling of each message, the caret of the read-only rich text box is
        /// hidden again, so it never shows while the dialog is open; OnClosing sets hidden to stop
        /// this.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);

            if (!hidden)
                HideCaret(richTextBox1.Handle);
        }

        /// <summary>
        /// False until the form starts closing; after that WndProc no longer hides the caret.
        /// </summary>
        private bool hidden;

        /// <summary>
        /// When true, Create fills the appointment already open in the active inspector instead of
        /// creating a new one; Create resets it to false afterwards.
        /// </summary>
        public bool ribbonFlag = false;

        /// <summary>
        /// Selects which branch ShowDialogWorker runs: delegated rooms when true, the user's own
        /// folder tree when false.
        /// </summary>
        public bool isDelegate = false;

        /// <summary>
        /// Set by OnClosing and CloseDialog, cleared each time the form becomes visible;
        /// DrawCircleCallback reads it on the pool thread to skip UI work on a closed form.
        /// </summary>
        public bool bClosedDialogFlag = false;

        /// <summary>
        /// Default server read from the config file in VisibleChanged; only the own-meetings login
        /// uses it, while the delegated branch reads the file again.
        /// </summary>
        private string server = string.Empty;

        /// <summary>
        /// Once set, the config error box is not shown again by VisibleChanged for this form
        /// instance; nothing here resets it.
        /// </summary>
        public bool bMsgBoxShown = false;

        /// <summary>
        /// Holds the same delegate instance that BeginInvoke started, because EndInvoke in
        /// DrawCircleCallback must be called on it.
        /// </summary>
        private DrawLoadingCircleDelegate iDrawLoadingCircle;

        public InvitationsMeetingRooms()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// These delegate types wrap methods for BeginInvoke and for Invoke onto the form's thread.
        /// </summary>
        private delegate void DrawLoadingCircleDelegate();

        private delegate void UpdateUIDelegate();

        private delegate void closeDialogDelegate();

        private delegate void showDelegatedMeetingsDelegate();

        private delegate void showOwnMeetingsDelegate();

        /// <summary>
        /// Runs on both show and hide; all work happens only when the form has just become visible,
        /// so each new show repeats the login and reload.
        /// </summary>
        private void InvitationsMeetingRooms_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    XmlDocument doc = new XmlDocument();
                    this.bClosedDialogFlag = false;

                    // Login
                    Session s = Session.GetSession();
                    s.SFile = Session.GetUserDataPath() + "\\" + s.GetUserNameFromRegistry() + ".xml";

                    if (File.Exists(s.SFile))
                    {
                        doc.Load(s.SFile);
                        this.server = XMLConfig.GetDefaultServerFromXML(doc); 
                    }
                    else
                    {
                        // With no config file, the error is shown at most once and the form closes
                        // before the spinner or worker start.
                        if (!bMsgBoxShown)
                            System.Windows.Forms.MessageBox.Show(Session.GetSession().LoadStringFromResource("ConfigFileInitError"), "Adobe Connect Outlook Add-in");
                        bMsgBoxShown = true;
                        this.Close();
                        return;
                    }

                    // A config file with no default server is handled the same way as a missing
                    // file.
                    if (string.IsNullOrEmpty(this.server))
                    {
                        if (!bMsgBoxShown)
                            System.Windows.Forms.MessageBox.Show(Session.GetSession().LoadStringFromResource("ConfigFileInitError"), "Adobe Connect Outlook Add-in");
                        bMsgBoxShown = true;
                        this.Close();
                        return;
                    }
               
                    // The loading panel and spinner stay visible until UpdateUI hides them after
                    // the worker completes.
                    this.panel1.Visible = true;
                    this.loadingCircleMacOSX.Active = true;
                    this.loadingCircleMacOSX.Visible = true;
                    this.iDrawLoadingCircle = this.ShowDialogWorker;
                    // ShowDialogWorker runs on a thread-pool thread. DrawCircleCallback then runs
                    // on that same pool thread, so every UI change from here on must be marshalled
                    // to the form's thread, as ShowOwnMeetings, ShowDelegatedMeetings and CloseDialog do.
                    this.iDrawLoadingCircle.BeginInvoke(this.DrawCircleCallback, this);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "Adobe Connect Outlook Add-in");
            }
        }

        /// <summary>
        /// Closing raises OnClosing, which sets bClosedDialogFlag so a still-running worker's
        /// callback skips the spinner update.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            Session s = Session.GetSession();
            // Folder nodes also carry a Meeting in Tag, including the delegated-rooms root.
            // IsMeeting decides whether the pick is a room; no pick counts as none.
            Meeting selectedMeeting = this.tvMeetings.SelectedNode == null ? new Meeting() : (Meeting)this.tvMeetings.SelectedNode.Tag;

            if (!selectedMeeting.IsMeeting() ) 
            {
                System.Windows.Forms.MessageBox.Show(s.LoadStringFromResource("PickMeetingRoom"), "Adobe Connect Outlook Add-in");
                return;
            }

            // Outside the ribbon mode, a new appointment item is created. Its subject is the
            // resource prefix plus the room name, and its location is the room name.
            if (!ribbonFlag)
            {
                Microsoft.Office.Interop.Outlook.Application outlook = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook.AppointmentItem oAppointment = (Microsoft.Office.Interop.Outlook.AppointmentItem)(outlook.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olAppointmentItem));
                oAppointment.Subject = s.LoadStringFromResource("MeetingInvitationSubjectText") + this.tvMeetings.SelectedNode.Text;

                // The body is the custom invitation stored for this server and room in the session
                // config; an empty result falls back to the session's default invitation text for
                // the room.
                string bodyText = XMLConfig.GetCustomInvitationFromXML(ref s.config, s.CurrentServer, this.tvMeetings.SelectedNode.Text);
                if (!string.IsNullOrEmpty(bodyText))
                {
                    oAppointment.Body = bodyText;
                }
                else
                {
                    bodyText = s.CreateDefaultInvitationForMeeting(this.tvMeetings.SelectedNode.Text);
                    oAppointment.Body = bodyText;
                }

                oAppointment.Location = this.tvMeetings.SelectedNode.Text;

                // The dialog closes first, and Display(false) then shows the appointment window
                // without blocking.
                this.Close();
                oAppointment.Display(false);
            }
            else // dialog opened from the ribbon of an already open appointment
            {
                // The form is hidden, not closed, so the instance and its flags remain for the
                // next use. The meeting lists are then fetched again on the form's thread before
                // the open item is edited.
                this.Hide();
                Remoting r = new Remoting();
                s.PopulateMeetingsWithFolders(r.GetUserMeetingsWithFolders());
                s.CombineMeetingsList(r.GetUserMeetings());
                Microsoft.Office.Interop.Outlook.Application outlook = Globals.ThisAddIn.Application.ActiveExplorer().Application;
                Microsoft.Office.Interop.Outlook.AppointmentItem ai = (Microsoft.Office.Interop.Outlook.AppointmentItem)outlook.ActiveInspector().CurrentItem;
                // Here the custom invitation is looked up by s.SHost, whereas the new-appointment
                // branch uses s.CurrentServer.
                string bodyText = XMLConfig.GetCustomInvitationFromXML(ref s.config, s.SHost, this.tvMeetings.SelectedNode.Text);
                if (!string.IsNullOrEmpty(bodyText))
                {
                    ai.Body = bodyText;
                    ai.Subject = s.LoadStringFromResource("MeetingInvitationSubjectText") + this.tvMeetings.SelectedNode.Text;
                }
                else
                {
                    bodyText = s.CreateDefaultInvitationForMeeting(this.tvMeetings.SelectedNode.Text);
                    ai.Body = bodyText;
                    ai.Subject = s.LoadStringFromResource("MeetingInvitationSubjectText") + this.tvMeetings.SelectedNode.Text;
                }

                ai.Location = this.tvMeetings.SelectedNode.Text;
                // Both flags reset so that the next show defaults to own meetings and a new
                // appointment.
                ribbonFlag = false;
                isDelegate = false;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Each branch logs in with the registry user name and
        /// password. A failed login closes the dialog through CloseDialog, which marshals to the
        /// form thread. A successful one fills the session's meeting lists and then builds the
        /// matching tree.
        /// </summary>
        private void ShowDialogWorker()
        {
            if (this.Visible && !this.isDelegate) // show dialog on ribbon
            {
                Session s = Session.GetSession();
                Remoting r = new Remoting();
                if (!r.LogIn(s.GetUserNameFromRegistry(), s.GetUserPasswordFromRegistry(), this.server))
                {
                    this.CloseDialog();
                    return;
                }

                // Only the own-meetings branch records the session as logged in, as a non-admin
                // server, with the registry login name.
                s.BIsAdminServer = false;
                s.bIsLoggedIn = true;
                s.SLoginName = s.GetUserNameFromRegistry();

                s.PopulateMeetingsWithFolders(r.GetUserMeetingsWithFolders());
                s.CombineMeetingsList(r.GetUserMeetings());

                this.ShowOwnMeetings();
                return;
            }
            else if (this.Visible && this.isDelegate)
            {
                Session s = Session.GetSession();
                Remoting r = new Remoting();
                XmlDocument doc = new XmlDocument();
                this.bClosedDialogFlag = false;

                // Login
                string defaultServer;
                // The delegated branch rereads the config file on its own and logs in to that
                // file's default server instead of using this.server.
                s.SFile = Session.GetUserDataPath() + "\\" + s.GetUserNameFromRegistry() + ".xml";

                if (File.Exists(s.SFile))
                {
                    doc.Load(s.SFile);
                    defaultServer = XMLConfig.GetDefaultServerFromXML(doc);
                }
                else
                {
                    // Unlike VisibleChanged, this path shows the error without checking or setting
                    // bMsgBoxShown.
                    System.Windows.Forms.MessageBox.Show(Session.GetSession().LoadStringFromResource("ConfigFileInitError"), "Adobe Connect Outlook Add-in");
                    this.CloseDialog();
                    return;
                }

                if (!r.LogIn(s.GetUserNameFromRegistry(), s.GetUserPasswordFromRegistry(), defaultServer))
                {
                    this.CloseDialog();
                    return;
                }

                s.PopulateMeetingsWithFolders(r.GetUserMeetingsWithFolders());
                s.CombineMeetingsList(r.GetUserMeetings());
                this.ShowDelegatedMeetings();
            }
        }

        /// <summary>
        /// EndInvoke is called on both branches because it completes the asynchronous call and
        /// rethrows any exception the worker threw, which is shown here, on the pool thread. When
        /// the dialog has already closed, the spinner is left alone rather than invoking onto a
        /// closed form, and a worker that failed on the closed form is not reported.
        /// </summary>
        private void DrawCircleCallback(IAsyncResult ar)
        {
            try
            {
                // Stop immediately if the user clicked Cancel in the main dialog.
                if (!this.bClosedDialogFlag)
                {
                    this.iDrawLoadingCircle.EndInvoke(ar);
                    // Invoke blocks this pool thread until UpdateUI has hidden the spinner on the
                    // form's thread.
                    this.Invoke(new UpdateUIDelegate(this.UpdateUI));
                }
                else
                {
                    this.iDrawLoadingCircle.EndInvoke(ar);
                }
            }
            catch (Exception ex)
            {
                if (!this.bClosedDialogFlag)
                    System.Windows.Forms.MessageBox.Show(ex.ToString(), "Adobe Connect Outlook Add-in");
            }
        }

        /// <summary>
        /// Called only through Invoke from DrawCircleCallback once the worker has ended.
        /// </summary>
        private void UpdateUI()
        {
            this.panel1.Visible = false;
            this.loadingCircleMacOSX.Visible = false;
            this.loadingCircleMacOSX.Active = false;
        }

        /// <summary>
        /// Re-invokes itself on the form's thread when called from the worker, then builds a single
        /// root node containing only delegated rooms.
        /// </summary>
        private void ShowDelegatedMeetings()
        {
            Session s = Session.GetSession();
            if (this.InvokeRequired)
            {
                showDelegatedMeetingsDelegate d = new showDelegatedMeetingsDelegate(this.ShowDelegatedMeetings);
                this.Invoke(d, new object[] { });
                return;
            }

            this.tvMeetings.BeginUpdate();
            this.tvMeetings.Nodes.Clear();
            TreeNode node = null;
            Meeting rootMeeting = new Meeting();

            // The root node uses image 0 (folder) and is tagged with a Meeting whose type is
            // "folder", so btnCreate's IsMeeting check sees a folder.
            node = this.tvMeetings.Nodes.Add(s.LoadStringFromResource("MyDelegatedMeetings"), s.LoadStringFromResource("MyDelegatedMeetings"), 0, 0);
            rootMeeting.Stype = "folder";
            node.Tag = rootMeeting;

            foreach (string sKey in s.sortedMeetings)
            {
                // A sorted key is kept when it contains the on-behalf marker text in any checked
                // language and does not contain the user's full name. A key with the marker and
                // another person's name is listed, while one that contains the user's own name is
                // left out.
                if (this.FindStringInAllResources(sKey, "OnBehalfPartialText") && !sKey.Contains(s.StrFullName))
                {
                    node = this.tvMeetings.Nodes[0].Nodes.Add(s.GetMeeting(sKey).ScoId, sKey, 1, 1);
                    node.Tag = s.GetMeeting(sKey);
                }
            }
          
            this.tvMeetings.EndUpdate();

            // Nodes[0] always exists here because the root was added above; the first room is
            // selected only if at least one matched.
            if (this.tvMeetings.Nodes[0].Nodes.Count != 0)
            {
                this.tvMeetings.Nodes[0].Expand();
                this.tvMeetings.SelectedNode = this.tvMeetings.Nodes[0].Nodes[0];
            }
        }

        /// <summary>
        /// Re-invokes itself on the form's thread when needed, then rebuilds the folder tree and
        /// preselects the first child of the first root node.
        /// </summary>
        private void ShowOwnMeetings()
        {
            Session s = Session.GetSession();
            if (this.InvokeRequired)
            {
                showOwnMeetingsDelegate d = new showOwnMeetingsDelegate(this.ShowOwnMeetings);
                this.Invoke(d, new object[] { });
                return;
            }

            this.PopulateMeetingsTree();

            // If user is not associated with any meeting/folder, exit
            if (s.GetNumberOfMeetings() == 0)
            {
                System.Windows.Forms.MessageBox.Show(s.LoadStringFromResource("NoMeetingsOnServer"), "Adobe Connect Outlook Add-in");
                return;
            }

            if (this.tvMeetings.Nodes.Count > 0 && this.tvMeetings.Nodes[0].Nodes.Count > 0)
            {
                this.tvMeetings.Nodes[0].Expand();
                this.tvMeetings.SelectedNode = this.tvMeetings.Nodes[0].Nodes[0];
            }
        }

        /// <summary>
        /// Safe to call from the worker thread: it re-invokes itself on the form's thread, closes
        /// the form, then sets the flag that OnClosing has also set.
        /// </summary>
        private void CloseDialog()
        {
            if (this.InvokeRequired)
            {
                closeDialogDelegate d = new closeDialogDelegate(this.CloseDialog);
                this.Invoke(d, new object[] { });
                return;
            }

            this.Close();
            this.bClosedDialogFlag = true;
        }

        /// <summary>
        /// Tests the marker text as translated into twelve fixed cultures (en-US, de-DE, fr-FR,
        /// it-IT, ja-JP, ko-KR, pt-BR, ru-RU, zh-CN, es-ES, nl-NL, tr-TR) and returns true at the
        /// first one the name contains. A name with the marker in any of these languages therefore
        /// matches whatever the current UI language is. The order affects only how many lookups
        /// run.
        /// </summary>
        private bool FindStringInAllResources(string sMeetingName, string sResourceName)
        {
            Session s = Session.GetSession();
            if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1033))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1031))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1036))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1040))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1041))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1042))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1046))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1049))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(2052))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(3082))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1043))))
            {
                return true;
            }
            else if (sMeetingName.Contains(s.LoadStringFromResource(sResourceName, new CultureInfo(1055))))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clear runs before BeginUpdate, and Refresh forces a repaint once the nodes are in place.
        /// </summary>
        private void PopulateMeetingsTree()
        {
            this.tvMeetings.Nodes.Clear();
            this.tvMeetings.BeginUpdate();
            this.LoadBaseNodes();
            this.tvMeetings.EndUpdate();
            this.tvMeetings.Refresh();
        }

        /// <summary>
        /// Builds the root level in two passes over depth-1 entries, leaving out the
        /// meeting-templates SCO in both. The first pass adds folders from meetingsTable in
        /// dictionary order. The second pass adds entries from sortedMeetings in sorted order, with
        /// the meeting image and the sort key as text rather than Name. Folders therefore come
        /// before rooms at the root. Each added node receives its subtree through getChildren.
        /// </summary>
        private void LoadBaseNodes()
        {
            Session s = Session.GetSession();
            int baseDepth = 1;

            TreeNode node = null;
            foreach (KeyValuePair<string, Meeting> entry in s.meetingsTable)
            {
                if (entry.Value.Depth == baseDepth && entry.Value.ScoId != s.StrMeetingTemplatesSCOID)
                {
                    if (!entry.Value.IsMeeting())
                    {
                        node = this.tvMeetings.Nodes.Add(entry.Value.ScoId, entry.Value.Name, 0, 0);
                        node.Tag = entry.Value;
                        this.getChildren(node);
                    }
                }
            }

            foreach (string sKey in s.sortedMeetings)
            {
                if (s.GetMeeting(sKey).Depth == baseDepth && s.GetMeeting(sKey).ScoId != s.StrMeetingTemplatesSCOID)
                {
                    node = this.tvMeetings.Nodes.Add(s.GetMeeting(sKey).ScoId, sKey, 1, 1);
                    node.Tag = s.GetMeeting(sKey);
                    this.getChildren(node);
                }
            }
        }

        /// <summary>
        /// Recursively adds every meetingsTable entry whose FolderID equals this node's ScoId,
        /// using image 1 for meetings and 0 for folders. The whole table is scanned once per node,
        /// so the cost grows as nodes times table size. Recursion ends only if the folder links
        /// contain no cycle; an entry that is its own folder would recurse until the stack
        /// overflows.
        /// </summary>
        private void getChildren(TreeNode node)
        {
            Session s = Session.GetSession();
            TreeNode childNode = null;
            Meeting meet = (Meeting)node.Tag;

            foreach (KeyValuePair<string, Meeting> entry in s.meetingsTable)
            {
                if (entry.Value.FolderID == meet.ScoId)
                {
                    if (entry.Value.IsMeeting())
                    {
                        childNode = node.Nodes.Add(entry.Value.ScoId, entry.Value.Name, 1, 1);
                    }
                    else
                    {
                        childNode = node.Nodes.Add(entry.Value.ScoId, entry.Value.Name, 0, 0);
                    }

                    childNode.Tag = entry.Value;
                    this.getChildren(childNode);
                }
            }
        }

        /// <summary>
        /// Runs for every close, whether from Cancel, CloseDialog or Create. It stops WndProc from
        /// hiding the caret, restores the caret once, and marks the dialog closed for the worker
        /// callback.
        /// </summary>
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            hidden = true;
            ShowCaret(richTextBox1.Handle);
            bClosedDialogFlag = true;
        }

        private void InvitationsMeetingRooms_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session s = Session.GetSession();

            try
            {
                string sDir = Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                string sPdfFile = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                // Opens the PDF through its shell file association; a missing file or viewer ends
                // in the catch, which shows the exception message.
                System.Diagnostics.Process.Start(Path.Combine(sDir, sPdfFile));
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message, s.LoadStringFromResource("ExceptionOccurred"));
            }
        }
    }
}
