/*
 * Shows a Windows Forms dialog with the user's server, login name, default room and a tree of
 * folders and meeting rooms, all held in the shared Session singleton. From it the user picks a
 * new default room, refreshes the list, or moves to other dialogs. Each time the form becomes
 * visible, it remembers the current default, disables the reload-related controls and runs
 * RefreshMeetingsWorker on a thread-pool thread through an asynchronous delegate. UpdateMeetings
 * then marshals back to the UI thread to rebuild the tree, and DrawCircleCallback invokes UpdateUI
 * to hide the spinner and re-enable the controls. OK writes the default server and room into the
 * session's XML config and Cancel restores the remembered default; both hide this form and show
 * its owner instead of closing. The create-room, invitation and delegate dialogs are reached
 * through OwnedForms by index 0, 1 and 2, so those forms must be owned in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ConnectOutlookAddIn.Properties;

using System.Collections.Generic;
using System.Reflection;

namespace ConnectOutlookAddIn
{
    public class EditMyMeetings : Form
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        /// <summary>
        /// Parameterless delegates: one for starting background work with BeginInvoke, the others
        /// for marshalling calls onto the UI thread with Control.Invoke.
        /// </summary>
        private delegate void DrawLoadingCircleDelegate();
        private delegate void UpdateMeetingsDelegate();
        private delegate void UpdateUIDelegate();
        private delegate void setFinishLoadingMeetingsDelegate();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox tbxMeetingsInfo;
        private System.Windows.Forms.Label lblCurrentServer;
        private System.Windows.Forms.TextBox tbxCurrentServer;
        private System.Windows.Forms.Button btnChangeServer;
        private System.Windows.Forms.Label lblUserRooms;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnSetDefault;
        private System.Windows.Forms.Button btnCreateRoom;
        private System.Windows.Forms.Button btnCustomizeInvitations;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip toolTipCustomUrl;
        private System.Windows.Forms.Button btnDelegate;
        private System.Windows.Forms.RichTextBox tbxLoginName;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private MRG.Controls.UI.LoadingCircle loadingCircleMacOSX;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TreeView lbxMeetings;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.RichTextBox richTextBoxDefaultRoom;
        private System.Windows.Forms.Label labelDefaultRoom;

        /// <summary>
        /// Kept in a field so DrawCircleCallback can call EndInvoke on the same delegate instance
        /// that started the background reload.
        /// </summary>
        DrawLoadingCircleDelegate iDrawLoadingCircle;
        /// <summary>
        /// Hides the caret of the read-only info box after every message the form processes, so no
        /// blinking cursor appears in it.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            HideCaret(tbxMeetingsInfo.Handle);
        }

        /// <summary>
        /// Shown and hidden by hand in OnCreateRoomMouseMove, apart from the designer-created
        /// toolTipCustomUrl.
        /// </summary>
        private ToolTip toolTipCreateMeeting = new ToolTip();

        /// <summary>
        /// Default room captured when the form is shown, so Cancel can restore it after Set Default
        /// or a double-click has changed the session's default.
        /// </summary>
        private Meeting oldDefault = new Meeting();
        public EditMyMeetings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the Meeting stored in the selected node's Tag; every node built by LoadBaseNodes
        /// and getChildren has one. With no selection it returns a fresh empty Meeting, so callers
        /// can call IsMeeting on the result without a null check.
        /// </summary>
        private Meeting GetCurrentlySelectedTreeItem()
        {
            Meeting currentListItem = new Meeting();
            if (lbxMeetings.SelectedNode != null)
            {
                currentListItem = (Meeting)lbxMeetings.SelectedNode.Tag;
            }
            return currentListItem;
        }
        /// <summary>
        /// Only a selected meeting, not a folder, can become the default; the choice goes straight
        /// into the session and is undone only by Cancel.
        /// </summary>
        private void btnSetDefault_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            if (GetCurrentlySelectedTreeItem().IsMeeting())
            {
                session.DefaultMeetingRoom = GetCurrentlySelectedTreeItem();
                richTextBoxDefaultRoom.Text = session.DefaultMeetingRoom.Name;
                
                // Reloads from the server and rebuilds the tree on the UI thread, then makes sure
                // the new default room has an invitation in the config, creating the default one
                // when none is stored.
                LoadMeetings();
                String invitation = XMLConfig.GetCustomInvitationFromXML(ref session.config, session.SHost, session.DefaultMeetingRoom.Name);
                if (String.IsNullOrEmpty(invitation))
                {
                    session.CreateDefaultInvitationForMeeting(session.DefaultMeetingRoom.Name);
                }
            }
            else
            {
                MessageBox.Show(session.LoadStringFromResource("PickMeetingRoom"), "Adobe Connect Outlook Add-in");
            }
        }
        /// <summary>
        /// Index 0 of OwnedForms is shown while this form hides; the order of owned forms is fixed
        /// by whoever added them.
        /// </summary>
        private void btnCreateRoom_Click(object sender, EventArgs e)
        {
            this.Hide();
            OwnedForms[0].Show();
        }
        private void btnCustomizeInvitations_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            // With no meetings at all, the user is told to create one first and no dialog opens.
            if (session.GetNumberOfMeetings() == 0)
            {
                MessageBox.Show(session.LoadStringFromResource("FirstCreateMeeting"), "Adobe Connect Outlook Add-in");
            }
            else
            {
                if (GetCurrentlySelectedTreeItem().IsMeeting())
                {
                    // The current default is written to the config before the invitation dialog
                    // opens, with the server taken from the read-only server box.
                    XMLConfig.AddDefaultMeetingToXML(ref session.config, tbxCurrentServer.Text, session.DefaultMeetingRoom.Name);
                    try
                    {
                        // CurrentRoom tells the dialog at OwnedForms[1] which room to edit; any
                        // exception here or in showing it ends in the same pick-a-room message.
                        session.CurrentRoom = GetCurrentlySelectedTreeItem();
                        this.Hide();
                        OwnedForms[1].Show();
                    }
                    catch
                    {
                        MessageBox.Show(session.LoadStringFromResource("PickMeetingRoom"), "Adobe Connect Outlook Add-in");
                    }
                }
                else
                {
                    MessageBox.Show(session.LoadStringFromResource("PickMeetingRoom"), "Adobe Connect Outlook Add-in");
                }
            }
        }
        /// <summary>
        /// Synchronous reload used on the UI thread by Set Default and OK. Unlike UpdateMeetings,
        /// it does not replace a default room that is missing from the new list. Any exception is
        /// shown to the user and leaves the tree as it was.
        /// </summary>
        private void LoadMeetings()
        {
            try
            {
                Remoting instance = new Remoting();
                Session curSession = Session.GetSession();
                curSession.PopulateMeetingsWithFolders(instance.GetUserMeetingsWithFolders());
                curSession.CombineMeetingsList(instance.GetUserMeetings());

                PopulateMeetingsTree();
            }
            catch (Exception ex)
            {
                Session session = Session.GetSession();
                MessageBox.Show(ex.Source + ": " + ex.ToString(), session.LoadStringFromResource("ExceptionOccurred"));
            }
        }
        /// <summary>
        /// Runs the reload on the UI thread, so the form is unresponsive while the server calls
        /// run; UpdateMeetings then takes its direct branch.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            Session currentSession = Session.GetSession();
            try
            {
                Remoting instance = new Remoting();            
                currentSession.PopulateMeetingsWithFolders(instance.GetUserMeetingsWithFolders());
                currentSession.CombineMeetingsList(instance.GetUserMeetings());
            
                UpdateMeetings();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Source + ": " + ex.ToString(), currentSession.LoadStringFromResource("ExceptionOccurred"));
            }
        }
        private void EditMyMeetings_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged fires on hide too; only a show starts a reload.
            if (this.Visible)
            {
                Session curSession = Session.GetSession();
                // Snapshot for Cancel; the Meeting reference is kept, not a copy.
                oldDefault = curSession.DefaultMeetingRoom;
                // The change-server button stays enabled only when the session allows it; nothing
                // in this form enables it again.
                if (!curSession.bAdminChangeServer)
                {
                    btnChangeServer.Enabled = false;
                }
                tbxCurrentServer.Text = curSession.SHost;
                tbxLoginName.Text = curSession.StrFullName;
                
                richTextBoxDefaultRoom.Text = curSession.DefaultMeetingRoom.Name;
                
                this.loadingCircleMacOSX.Active = true;
                this.loadingCircleMacOSX.Visible = true;
                this.panel1.Visible = true;
                // Refresh and Set Default (also a double-click in the tree) reload the meeting
                // tables too, so they wait for this reload.
                btnRefresh.Enabled = btnSetDefault.Enabled = lbxMeetings.Enabled = false;

                // BeginInvoke runs RefreshMeetingsWorker on a thread-pool thread, and
                // DrawCircleCallback is called there when it finishes.
                iDrawLoadingCircle = new DrawLoadingCircleDelegate(RefreshMeetingsWorker);
                iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);

            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // An empty name means no default was set when the form opened, so the session's
            // current default is kept.
            if (!String.IsNullOrEmpty(oldDefault.Name))
            {
                Session.GetSession().DefaultMeetingRoom = oldDefault;
            }
            // Set to null here and captured again by the next show in
            // EditMyMeetings_VisibleChanged.
            oldDefault = null;
            this.Hide();
            this.Owner.Show();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            Session curSession = Session.GetSession();
            // Hiding first keeps the dialog off screen during the synchronous reload below.
            this.Hide();

            // The default room is saved only when the session holds meetings; the server is saved
            // either way.
            if (curSession.GetNumberOfMeetings() > 0)
            {
                XMLConfig.AddDefaultMeetingToXML(ref curSession.config, tbxCurrentServer.Text, curSession.DefaultMeetingRoom.Name);
            }
            XMLConfig.AddDefaultServerToXML(ref curSession.config, tbxCurrentServer.Text);

            // Reloads before checking the config, so the invitation check below uses the freshly
            // loaded session.
            LoadMeetings();
            curSession.CurrentServer = tbxCurrentServer.Text;

            // When the default room has no entry for this server in the config, a default
            // invitation is generated, Base64-encoded through EncodeTo64 and saved.
            if (!XMLConfig.IsMeetingInList(curSession.config, tbxCurrentServer.Text, curSession.DefaultMeetingRoom.Name))
            {
                XMLConfig.SaveCustomInvitationToXML(ref curSession.config, curSession.SHost, curSession.DefaultMeetingRoom.Name, curSession.EncodeTo64(curSession.CreateDefaultInvitationForMeeting(curSession.DefaultMeetingRoom.Name)));
            }

            this.Owner.Show();
        }
        /// <summary>
        /// Stops the tooltip from being shown again on every mouse move while the pointer stays
        /// over the disabled button.
        /// </summary>
        private bool createMeetingToolTipPopped = false;
        /// <summary>
        /// Attached to the form's MouseMove; the create button is found with GetChildAtPoint, so
        /// its tooltip can appear even when the button is disabled. Leaving to bare form area hides
        /// the tooltip and clears the flag.
        /// </summary>
        private void OnCreateRoomMouseMove(object sender, MouseEventArgs e)
        {
            Control c = GetChildAtPoint(e.Location);
            if (c != null)
            {
                if (c == btnCreateRoom && !createMeetingToolTipPopped)
                {
                    Session session = Session.GetSession();
                    String toolTipText = session.LoadStringFromResource("PrivilegesError");
                    // The privileges tooltip is shown only when the button is disabled.
                    if (!btnCreateRoom.Enabled)
                    {
                        toolTipCreateMeeting.Show(toolTipText, btnCreateRoom, btnCreateRoom.Width / 2, btnCreateRoom.Height / 2);
                        createMeetingToolTipPopped = true;
                    }
                }
            }
            else
            {
                toolTipCreateMeeting.Hide(btnCreateRoom);
                createMeetingToolTipPopped = false;
            }
        }
        private void btnChangeServer_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            session.BChangedServer = true;
            // A new ChangeConnectServer form is created on each click and owned by this one, so it
            // can show this form again.
            ChangeConnectServer changeSrv = new ChangeConnectServer();
            changeSrv.Owner = this;
            changeSrv.Show();
            this.Hide();
        }
        private void btnDelegate_Click(object sender, EventArgs e)
        {
            OwnedForms[2].Show();
            this.Hide();
        }
        /// <summary>
        /// Cancelling a user's close and hiding instead keeps this instance alive, so the owner can
        /// show it again with its state intact. An exit or shutdown closes it.
        /// </summary>
        private void EditMyMeetings_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            this.Hide();
        }
        private void tbxCurrentServer_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Runs on the thread-pool thread. EndInvoke completes the asynchronous call, and UpdateUI
        /// is marshalled to the UI thread to hide the spinner and re-enable controls. The same
        /// happens after an InvalidOperationException, so the controls are not left disabled.
        /// </summary>
        private void DrawCircleCallback(IAsyncResult ar)
        {
            try
            {
                iDrawLoadingCircle.EndInvoke(ar);
                this.Invoke(new UpdateUIDelegate(UpdateUI));
            }
            catch (System.InvalidOperationException)
            {
                this.Invoke(new UpdateUIDelegate(UpdateUI));
            }
        }
        private void UpdateUI()
        {
            this.panel1.Visible = false;
            this.loadingCircleMacOSX.Visible = false;
            this.loadingCircleMacOSX.Active = false;
            btnRefresh.Enabled = btnSetDefault.Enabled = lbxMeetings.Enabled = true;
        }
        /// <summary>
        /// Runs off the UI thread; only the tree work is marshalled, through UpdateMeetings.
        /// Failures are caught and shown here, so DrawCircleCallback still re-enables the controls.
        /// </summary>
        private void RefreshMeetingsWorker()
        {
            try
            {
                Remoting instance = new Remoting();
                Session curSession = Session.GetSession();
                curSession.PopulateMeetingsWithFolders(instance.GetUserMeetingsWithFolders());

                curSession.CombineMeetingsList(instance.GetUserMeetings());

                UpdateMeetings();
            }
            catch (Exception ex)
            {
                Session session = Session.GetSession();
                MessageBox.Show(ex.Source + ": " + ex.ToString(), session.LoadStringFromResource("ExceptionOccurred"));
            }
        }
        /// <summary>
        /// Re-invokes itself on the UI thread, where InvokeRequired is false and the method returns
        /// without further work.
        /// </summary>
        public void SetFinishLoadingMeetings()
        {
            // invoke the function if necessary
            if (InvokeRequired)
            {
                setFinishLoadingMeetingsDelegate d = new setFinishLoadingMeetingsDelegate(SetFinishLoadingMeetings);
                Invoke(d);
            }
        } 
        /// <summary>
        /// Safe to call from any thread: off the UI thread it calls itself again through Invoke and
        /// waits for it to finish.
        /// </summary>
        public void UpdateMeetings()
        {
            // invoke the function if necessary
            if (InvokeRequired)
            {
                UpdateMeetingsDelegate d = new UpdateMeetingsDelegate(UpdateMeetings);
                Invoke(d);
            }
            else
            {
                Session curSession = Session.GetSession();
                if (curSession.GetNumberOfMeetings() > 0)
                {
                    // A default whose name no longer matches a loaded meeting is replaced by the
                    // session's first meeting, and the display box follows.
                    if (curSession.GetMeeting(curSession.DefaultMeetingRoom.Name).Name == null)
                    {
                        curSession.DefaultMeetingRoom = curSession.GetFirstMeeting();
                        richTextBoxDefaultRoom.Text = curSession.DefaultMeetingRoom.Name;
                    }
                }

                PopulateMeetingsTree();
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the session tables; BeginUpdate and EndUpdate hold off
        /// repainting while nodes are added.
        /// </summary>
        private void PopulateMeetingsTree()
        {
            lbxMeetings.Nodes.Clear();             
            lbxMeetings.BeginUpdate();
            LoadBaseNodes();
            lbxMeetings.EndUpdate();       
            lbxMeetings.Refresh();
        }

        /// <summary>
        /// Builds the root level from depth-1 entries, skipping the templates folder, in two
        /// passes: first the folders in table order, then the meetings in sortedMeetings order.
        /// This puts root folders above root meetings. Each node is keyed by ScoId so Nodes.Find
        /// can locate it, and uses image 0 (folder) or 1 (meeting).
        /// </summary>
        private void LoadBaseNodes()
        {
            Session session = Session.GetSession();
            int depth = 1;
            TreeNode childnode = null;

            foreach (KeyValuePair<string, Meeting> row in session.meetingsTable)
            {
                if (row.Value.Depth == depth && row.Value.ScoId != session.StrMeetingTemplatesSCOID && !row.Value.IsMeeting())
                {
                    childnode = lbxMeetings.Nodes.Add(row.Value.ScoId, row.Value.Name, 0, 0);//folder icons
                    childnode.Tag = row.Value;
                    getChildren(childnode);
                }
            }

            foreach (string name in session.sortedMeetings)
            {
                if (session.GetMeeting(name).Depth == depth && session.GetMeeting(name).ScoId != session.StrMeetingTemplatesSCOID)
                {                    
                    childnode = lbxMeetings.Nodes.Add(session.GetMeeting(name).ScoId, name, 1, 1);//conference icons                    
                    childnode.Tag = session.GetMeeting(name);
                    getChildren(childnode);
                }
            }
        }

        /// <summary>
        /// Recursively adds as children each table entry whose FolderID equals this node's ScoId.
        /// Each level scans the whole table, and children appear in table order. The recursion
        /// relies on folder links forming a tree with no loops.
        /// </summary>
        private void getChildren(TreeNode node)
        {
            Session session = Session.GetSession();
            TreeNode childnode = null;
            Meeting subroot = (Meeting)node.Tag;

            foreach (KeyValuePair<string, Meeting> row in session.meetingsTable)
            {
                if (row.Value.FolderID == subroot.ScoId)
                {
                    if (row.Value.IsMeeting())
                    {
                        childnode = node.Nodes.Add(row.Value.ScoId, row.Value.Name, 1, 1);//conference icons
                    }
                    else
                    {
                        childnode = node.Nodes.Add(row.Value.ScoId, row.Value.Name, 0, 0);//folder icons
                    }
                    childnode.Tag = row.Value;
                    getChildren(childnode);
                }
            }
        }
        /// <summary>
        /// Sets a meeting node's own tooltip to the server host plus its UrlPath, which the tree
        /// shows because ShowNodeToolTips is on. Folders, untagged nodes and empty space clear the
        /// tree-level tooltip.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            TreeNode theNode = lbxMeetings.GetNodeAt(e.X, e.Y);
            if (theNode != null)
            {
                if (theNode.Tag != null)
                {
                    Meeting meeting = (Meeting)theNode.Tag;
                    String sNewUrl = "";
                    if (meeting.IsMeeting())
                    {
                        sNewUrl = Session.GetSession().SHost + meeting.UrlPath;
                    }

                    if (meeting.IsMeeting() && sNewUrl != toolTipCustomUrl.GetToolTip(lbxMeetings))
                    {
                        theNode.ToolTipText = sNewUrl;
                    }
                    else if (!meeting.IsMeeting())
                    {
                        toolTipCustomUrl.SetToolTip(lbxMeetings, "");
                    }
                }
                else
                {
                    toolTipCustomUrl.SetToolTip(lbxMeetings, "");
                }
            }
            else
            {
                toolTipCustomUrl.SetToolTip(lbxMeetings, "");
            }
        }
        /// <summary>
        /// When some meeting starts with the typed character, the key is left to the tree's own
        /// handling. Otherwise the meeting found by GetNearestMeeting is selected. If Find returns
        /// several nodes with that ScoId, each is selected in turn and the last one stays selected.
        /// </summary>
        private void OnTreeKeyPress(object sender, KeyPressEventArgs e)
        {
             Session curSession = Session.GetSession();
             if (Session.GetSession().GetNumberOfMeetings() > 0)
             {
                 if (MeetingBeginsWithLetter(e.KeyChar.ToString()))
                 {
                     e.Handled = false;
                     return;
                 }

                 TreeNode[] nodesFound = lbxMeetings.Nodes.Find(curSession.GetMeeting(GetNearestMeeting(e.KeyChar.ToString().ToLower())).ScoId, true);
                 for (int index = 0; index < nodesFound.Length; index++)
                 {
                     lbxMeetings.SelectedNode = nodesFound[index];
                 }
                 e.Handled = true;
             }
             else
             {
                 e.Handled = false;
             }
        }

        /// <summary>
        /// Needs a non-empty sortedMeetings, since it reads the first and last entries; the caller
        /// checks the meeting count first. Start letters are compared by char difference, and ties
        /// keep the earlier entry. Example with alpha, beta, delta, gamma and key c: alpha gives 2,
        /// below the initial 6; beta gives 1 and becomes nearest, and delta, the next start letter,
        /// becomes followingString. prevDiff is 1, so delta is returned. With key z nothing beats
        /// the initial difference of 6, so gamma, the last entry, is returned.
        /// </summary>
        private String GetNearestMeeting(String keyCharString)
        {
            Session curSession = Session.GetSession();

            char keyChar = keyCharString[0];
            String nearestMeeting = curSession.sortedMeetings[curSession.sortedMeetings.Count - 1];
            bool characterFound = false;
            String followingString = "";
            char curChar = '0';
            int prevDiff = 0;
            int absDiff = Math.Abs(nearestMeeting.ToLower()[0] - curSession.sortedMeetings[0].ToLower()[0]);

            for (int i = 0; i < curSession.sortedMeetings.Count; i++ )
            {
                // Records the first entry after the run of names sharing the current nearest
                // letter.
                if (characterFound && curChar != curSession.sortedMeetings[i].ToLower()[0] )
                {
                    followingString = curSession.sortedMeetings[i];
                    characterFound = false;
                }
                int curCharVal = Math.Abs(keyChar - curSession.sortedMeetings[i].ToLower()[0]);
                if (curCharVal < absDiff)
                {
                    prevDiff = keyChar - curSession.sortedMeetings[i].ToLower()[0];
                    absDiff = curCharVal;
                    nearestMeeting = curSession.sortedMeetings[i];
                    curChar = curSession.sortedMeetings[i].ToLower()[0];
                    characterFound = true;
                }
            }
            
            // A negative difference means the key sorts before the closest letter, so that meeting
            // is returned. Otherwise the first meeting after that letter's run is returned, or that
            // meeting when no run follows.
            if ( prevDiff < 0 || followingString == "" ) {
                return nearestMeeting;
            }
            else {
                return followingString;
            }
        }   

        /// <summary>
        /// Case-insensitive check of the typed character against the first letter of each sorted
        /// name; it stops at the first match.
        /// </summary>
        private bool MeetingBeginsWithLetter(string str)
        {
            Session curSession = Session.GetSession();

            bool found = false;
            for (int i = 0; i < curSession.sortedMeetings.Count; i++)
            {
                if (str.ToLower() == curSession.sortedMeetings[i].Substring(0, 1).ToLower())
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        private void EditMyMeetings_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            Session session = Session.GetSession();
            try
            {
                // The guide PDF is expected beside the assembly that defines Session. Its path
                // comes from CodeBase and is opened through the shell; any failure is shown as a
                // message.
                String dllLocation = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                String docName = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                System.Diagnostics.Process.Start(dllLocation + "\\" + docName);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, session.LoadStringFromResource("ExceptionOccurred"));
            }
        }

        /// <summary>
        /// A double-click sets the default, the same as the button.
        /// </summary>
        private void lbxMeetings_DoubleClick(object sender, EventArgs e)
        {
            btnSetDefault_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: texts and positions come from the form's resources. The handlers above
        /// are wired here, including the tree's DoubleClick, KeyPress and MouseMove and the form's
        /// own MouseMove for the create-room tooltip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditMyMeetings));
            this.tbxMeetingsInfo = new System.Windows.Forms.RichTextBox();
            this.lblCurrentServer = new System.Windows.Forms.Label();
            this.tbxCurrentServer = new System.Windows.Forms.TextBox();
            this.btnChangeServer = new System.Windows.Forms.Button();
            this.lblUserRooms = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnSetDefault = new System.Windows.Forms.Button();
            this.btnCreateRoom = new System.Windows.Forms.Button();
            this.btnCustomizeInvitations = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTipCustomUrl = new System.Windows.Forms.ToolTip(this.components);
            this.btnDelegate = new System.Windows.Forms.Button();
            this.tbxLoginName = new System.Windows.Forms.RichTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.loadingCircleMacOSX = new MRG.Controls.UI.LoadingCircle();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbxMeetings = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.richTextBoxDefaultRoom = new System.Windows.Forms.RichTextBox();
            this.labelDefaultRoom = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxMeetingsInfo
            // 
            this.tbxMeetingsInfo.BackColor = System.Drawing.Color.White;
            this.tbxMeetingsInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbxMeetingsInfo, "tbxMeetingsInfo");
            this.tbxMeetingsInfo.Name = "tbxMeetingsInfo";
            this.tbxMeetingsInfo.ReadOnly = true;
            this.tbxMeetingsInfo.TabStop = false;
            // 
            // lblCurrentServer
            // 
            resources.ApplyResources(this.lblCurrentServer, "lblCurrentServer");
            this.lblCurrentServer.Name = "lblCurrentServer";
            // 
            // tbxCurrentServer
            // 
            resources.ApplyResources(this.tbxCurrentServer, "tbxCurrentServer");
            this.tbxCurrentServer.Name = "tbxCurrentServer";
            this.tbxCurrentServer.ReadOnly = true;
            this.tbxCurrentServer.TextChanged += new System.EventHandler(this.tbxCurrentServer_TextChanged);
            // 
            // btnChangeServer
            // 
            resources.ApplyResources(this.btnChangeServer, "btnChangeServer");
            this.btnChangeServer.Name = "btnChangeServer";
            this.btnChangeServer.UseVisualStyleBackColor = true;
            this.btnChangeServer.Click += new System.EventHandler(this.btnChangeServer_Click);
            // 
            // lblUserRooms
            // 
            resources.ApplyResources(this.lblUserRooms, "lblUserRooms");
            this.lblUserRooms.Name = "lblUserRooms";
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnSetDefault
            // 
            resources.ApplyResources(this.btnSetDefault, "btnSetDefault");
            this.btnSetDefault.Name = "btnSetDefault";
            this.btnSetDefault.UseVisualStyleBackColor = true;
            this.btnSetDefault.Click += new System.EventHandler(this.btnSetDefault_Click);
            // 
            // btnCreateRoom
            // 
            resources.ApplyResources(this.btnCreateRoom, "btnCreateRoom");
            this.btnCreateRoom.Name = "btnCreateRoom";
            this.btnCreateRoom.UseVisualStyleBackColor = true;
            this.btnCreateRoom.Click += new System.EventHandler(this.btnCreateRoom_Click);
            // 
            // btnCustomizeInvitations
            // 
            resources.ApplyResources(this.btnCustomizeInvitations, "btnCustomizeInvitations");
            this.btnCustomizeInvitations.Name = "btnCustomizeInvitations";
            this.btnCustomizeInvitations.UseVisualStyleBackColor = true;
            this.btnCustomizeInvitations.Click += new System.EventHandler(this.btnCustomizeInvitations_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // toolTipCustomUrl
            // 
            this.toolTipCustomUrl.AutomaticDelay = 1000;
            this.toolTipCustomUrl.AutoPopDelay = 2000;
            this.toolTipCustomUrl.InitialDelay = 500;
            this.toolTipCustomUrl.ReshowDelay = 500;
            // 
            // btnDelegate
            // 
            resources.ApplyResources(this.btnDelegate, "btnDelegate");
            this.btnDelegate.Name = "btnDelegate";
            this.btnDelegate.UseVisualStyleBackColor = true;
            this.btnDelegate.Click += new System.EventHandler(this.btnDelegate_Click);
            // 
            // tbxLoginName
            // 
            resources.ApplyResources(this.tbxLoginName, "tbxLoginName");
            this.tbxLoginName.Name = "tbxLoginName";
            this.tbxLoginName.ReadOnly = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.AC_logo_big;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.loadingCircleMacOSX);
            this.panel1.Controls.Add(this.label3);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // loadingCircleMacOSX
            // 
            this.loadingCircleMacOSX.Active = false;
            this.loadingCircleMacOSX.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircleMacOSX.Color = System.Drawing.Color.DarkGray;
            this.loadingCircleMacOSX.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.loadingCircleMacOSX.InnerCircleRadius = 8;
            resources.ApplyResources(this.loadingCircleMacOSX, "loadingCircleMacOSX");
            this.loadingCircleMacOSX.Name = "loadingCircleMacOSX";
            this.loadingCircleMacOSX.NumberSpoke = 24;
            this.loadingCircleMacOSX.OuterCircleRadius = 9;
            this.loadingCircleMacOSX.RotationSpeed = 80;
            this.loadingCircleMacOSX.SpokeThickness = 4;
            this.loadingCircleMacOSX.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Name = "label3";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.tbxMeetingsInfo);
            this.panel2.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lbxMeetings
            // 
            resources.ApplyResources(this.lbxMeetings, "lbxMeetings");
            this.lbxMeetings.ImageList = this.imageList;
            this.lbxMeetings.Name = "lbxMeetings";
            this.lbxMeetings.ShowNodeToolTips = true;
            this.lbxMeetings.DoubleClick += new System.EventHandler(this.lbxMeetings_DoubleClick);
            this.lbxMeetings.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTreeKeyPress);
            this.lbxMeetings.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder.png");
            this.imageList.Images.SetKeyName(1, "meeting.png");
            // 
            // richTextBoxDefaultRoom
            // 
            resources.ApplyResources(this.richTextBoxDefaultRoom, "richTextBoxDefaultRoom");
            this.richTextBoxDefaultRoom.Name = "richTextBoxDefaultRoom";
            this.richTextBoxDefaultRoom.ReadOnly = true;
            // 
            // labelDefaultRoom
            // 
            resources.ApplyResources(this.labelDefaultRoom, "labelDefaultRoom");
            this.labelDefaultRoom.Name = "labelDefaultRoom";
            // 
            // EditMyMeetings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.richTextBoxDefaultRoom);
            this.Controls.Add(this.labelDefaultRoom);
            this.Controls.Add(this.lbxMeetings);
            this.Controls.Add(this.tbxLoginName);
            this.Controls.Add(this.btnDelegate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCustomizeInvitations);
            this.Controls.Add(this.btnCreateRoom);
            this.Controls.Add(this.btnSetDefault);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.lblUserRooms);
            this.Controls.Add(this.btnChangeServer);
            this.Controls.Add(this.tbxCurrentServer);
            this.Controls.Add(this.lblCurrentServer);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditMyMeetings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditMyMeetings_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.EditMyMeetings_VisibleChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EditMyMeetings_HelpRequested);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnCreateRoomMouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
