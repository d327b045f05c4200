/*
 * Two dialogs let the user edit the invitation text for each meeting room and create a room on
 * another user's behalf, both working through the shared Session singleton and calls through
 * Remoting. Each time CustomizeInvitations is shown, it fills its room list and loads the stored
 * invitation for the current host and room from session.config. It keeps tempInvitation as a
 * baseline, so that switching rooms or creating one can offer to save edits. Building a default
 * invitation runs on a thread-pool thread through a delegate's BeginInvoke, with a loading circle
 * shown until DrawCircleCallback hides it; the worker touches controls only through
 * Invoke-marshalled setters. Conference number and participant code lines are parsed out of the
 * text, or rewritten into it, against session values and the per-room meetings table.
 * ChooseDelegatorMeeting lists users on each show, creates a meeting on a chosen user's behalf,
 * then refreshes the session's meeting lists.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ConnectOutlookAddIn
{
    using System.Runtime.CompilerServices;
    using ConnectOutlookAddIn.Properties;

    /// <summary>
    /// Dialog that edits the invitation of the session's current room; it is hidden and shown again
    /// rather than recreated, so its state is reloaded in the VisibleChanged handler, not in the
    /// constructor.
    /// </summary>
    public class CustomizeInvitations : Form
    {
        private System.ComponentModel.IContainer components;
        private RichTextBox tbxInvitaitonsInfo;
        /// <summary>
        /// Baseline text as last loaded or saved; comparing it with tbxInvitation.Text detects
        /// unsaved edits, and an empty baseline suppresses the save prompt.
        /// </summary>
        private string tempInvitation;
        private Label lblCurrentRoom;
        private Button btnResetInvitation;
        private Label lblMeetingInvitation;
        private Button btnEditAudio;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private RichTextBox tbxInvitation;
        private System.Windows.Forms.ComboBox cbxCurrentRoom;
        private System.Windows.Forms.Button btnCreateRoom;
        private MRG.Controls.UI.LoadingCircle loadingCircleMacOSX;
        /// <summary>
        /// Stored invitation handed to SetInvitationWorker; when it is null or empty the worker
        /// builds a default invitation instead.
        /// </summary>
        private string sCustomInvitation;
        /// <summary>
        /// True only while the VisibleChanged handler refills and selects in the combo, so that
        /// cbxCurrentRoom_SelectedValueChanged ignores those programmatic selection changes.
        /// </summary>
        private bool bVisibleChanged;
        public bool bNewRoomCreated;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Holds the worker delegate most recently started with BeginInvoke, so that
        /// DrawCircleCallback can call EndInvoke on it.
        /// </summary>
        private DrawLoadingCircleDelegate iDrawLoadingCircle;

        public CustomizeInvitations()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Windows API call that hides the caret of the window whose handle is given; used to keep
        /// the read-only info box free of a blinking caret.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        /// <summary>
        /// Disposes the designer components container when disposing, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: most sizes, positions and texts come from the form's resources,
        /// and the event handlers that drive loading, saving and closing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomizeInvitations));
            this.tbxInvitaitonsInfo = new System.Windows.Forms.RichTextBox();
            this.lblCurrentRoom = new System.Windows.Forms.Label();
            this.btnResetInvitation = new System.Windows.Forms.Button();
            this.lblMeetingInvitation = new System.Windows.Forms.Label();
            this.btnEditAudio = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbxInvitation = new System.Windows.Forms.RichTextBox();
            this.cbxCurrentRoom = new System.Windows.Forms.ComboBox();
            this.btnCreateRoom = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.loadingCircleMacOSX = new MRG.Controls.UI.LoadingCircle();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxInvitaitonsInfo
            // 
            this.tbxInvitaitonsInfo.AccessibleDescription = null;
            this.tbxInvitaitonsInfo.AccessibleName = null;
            resources.ApplyResources(this.tbxInvitaitonsInfo, "tbxInvitaitonsInfo");
            this.tbxInvitaitonsInfo.BackColor = System.Drawing.Color.White;
            this.tbxInvitaitonsInfo.BackgroundImage = null;
            this.tbxInvitaitonsInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxInvitaitonsInfo.Name = "tbxInvitaitonsInfo";
            this.tbxInvitaitonsInfo.ReadOnly = true;
            // 
            // lblCurrentRoom
            // 
            this.lblCurrentRoom.AccessibleDescription = null;
            this.lblCurrentRoom.AccessibleName = null;
            resources.ApplyResources(this.lblCurrentRoom, "lblCurrentRoom");
            this.lblCurrentRoom.Name = "lblCurrentRoom";
            // 
            // btnResetInvitation
            // 
            this.btnResetInvitation.AccessibleDescription = null;
            this.btnResetInvitation.AccessibleName = null;
            resources.ApplyResources(this.btnResetInvitation, "btnResetInvitation");
            this.btnResetInvitation.BackgroundImage = null;
            this.btnResetInvitation.Name = "btnResetInvitation";
            this.btnResetInvitation.UseVisualStyleBackColor = true;
            this.btnResetInvitation.Click += new System.EventHandler(this.btnResetInvitation_Click);
            // 
            // lblMeetingInvitation
            // 
            this.lblMeetingInvitation.AccessibleDescription = null;
            this.lblMeetingInvitation.AccessibleName = null;
            resources.ApplyResources(this.lblMeetingInvitation, "lblMeetingInvitation");
            this.lblMeetingInvitation.Name = "lblMeetingInvitation";
            this.lblMeetingInvitation.Click += new System.EventHandler(this.lblMeetingInvitation_Click);
            // 
            // btnEditAudio
            // 
            this.btnEditAudio.AccessibleDescription = null;
            this.btnEditAudio.AccessibleName = null;
            resources.ApplyResources(this.btnEditAudio, "btnEditAudio");
            this.btnEditAudio.BackgroundImage = null;
            this.btnEditAudio.Name = "btnEditAudio";
            this.btnEditAudio.UseVisualStyleBackColor = true;
            this.btnEditAudio.Click += new System.EventHandler(this.btnEditAudio_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tbxInvitation
            // 
            this.tbxInvitation.AccessibleDescription = null;
            this.tbxInvitation.AccessibleName = null;
            resources.ApplyResources(this.tbxInvitation, "tbxInvitation");
            this.tbxInvitation.BackgroundImage = null;
            this.tbxInvitation.DetectUrls = false;
            this.tbxInvitation.Font = null;
            this.tbxInvitation.Name = "tbxInvitation";
            // 
            // cbxCurrentRoom
            // 
            this.cbxCurrentRoom.AccessibleDescription = null;
            this.cbxCurrentRoom.AccessibleName = null;
            resources.ApplyResources(this.cbxCurrentRoom, "cbxCurrentRoom");
            this.cbxCurrentRoom.BackgroundImage = null;
            this.cbxCurrentRoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCurrentRoom.Font = null;
            this.cbxCurrentRoom.FormattingEnabled = true;
            this.cbxCurrentRoom.Name = "cbxCurrentRoom";
            this.cbxCurrentRoom.SelectedValueChanged += new System.EventHandler(this.cbxCurrentRoom_SelectedValueChanged);
            // 
            // btnCreateRoom
            // 
            this.btnCreateRoom.AccessibleDescription = null;
            this.btnCreateRoom.AccessibleName = null;
            resources.ApplyResources(this.btnCreateRoom, "btnCreateRoom");
            this.btnCreateRoom.BackgroundImage = null;
            this.btnCreateRoom.Font = null;
            this.btnCreateRoom.Name = "btnCreateRoom";
            this.btnCreateRoom.UseVisualStyleBackColor = true;
            this.btnCreateRoom.Click += new System.EventHandler(this.btnCreateRoom_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = null;
            this.pictureBox1.AccessibleName = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Font = null;
            this.pictureBox1.Image = global::ConnectOutlookAddIn.Properties.Resources.AC_logo_big;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BackgroundImage = null;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.tbxInvitaitonsInfo);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // loadingCircleMacOSX
            // 
            this.loadingCircleMacOSX.AccessibleDescription = null;
            this.loadingCircleMacOSX.AccessibleName = null;
            this.loadingCircleMacOSX.Active = false;
            resources.ApplyResources(this.loadingCircleMacOSX, "loadingCircleMacOSX");
            this.loadingCircleMacOSX.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircleMacOSX.BackgroundImage = null;
            this.loadingCircleMacOSX.Color = System.Drawing.Color.DarkGray;
            this.loadingCircleMacOSX.Font = null;
            this.loadingCircleMacOSX.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.loadingCircleMacOSX.InnerCircleRadius = 5;
            this.loadingCircleMacOSX.Name = "loadingCircleMacOSX";
            this.loadingCircleMacOSX.NumberSpoke = 12;
            this.loadingCircleMacOSX.OuterCircleRadius = 11;
            this.loadingCircleMacOSX.RotationSpeed = 80;
            this.loadingCircleMacOSX.SpokeThickness = 2;
            this.loadingCircleMacOSX.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.MacOSX;
            // 
            // CustomizeInvitations
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.loadingCircleMacOSX);
            this.Controls.Add(this.btnCreateRoom);
            this.Controls.Add(this.cbxCurrentRoom);
            this.Controls.Add(this.tbxInvitation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnEditAudio);
            this.Controls.Add(this.lblMeetingInvitation);
            this.Controls.Add(this.btnResetInvitation);
            this.Controls.Add(this.lblCurrentRoom);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomizeInvitations";
            this.Load += new System.EventHandler(this.CustomizeInvitations_Load);
            this.VisibleChanged += new System.EventHandler(this.CustomizeInvitations_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomizeInvitations_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CustomizeInvitations_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Runs for every message the form receives, so the caret is hidden again after any message
        /// that might show it; reading Handle also creates the info box's handle if it does not yet
        /// exist.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m); // Let Windows handle the incoming message. 
            HideCaret(tbxInvitaitonsInfo.Handle);
        }
       
        /// <summary>
        /// Exposes the edit baseline to other forms, which can set it to change what counts as an
        /// unsaved edit.
        /// </summary>
        public string TempInvitation
        {
            get { return tempInvitation; }
            set { tempInvitation = value; }
        }

        private void CustomizeInvitations_Load(object sender, EventArgs e)
        {
        }

        private void lblMeetingInvitation_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the text with a freshly built default invitation for the current room, without
        /// reading or writing stored text. The baseline is not updated, so a later room switch or
        /// room creation offers to save the reset text.
        /// </summary>
        private void btnResetInvitation_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();

            // The circle is shown before the worker starts and is hidden by DrawCircleCallback
            // through UpdateUI once the worker ends.
            loadingCircleMacOSX.Active = true;
            loadingCircleMacOSX.Visible = true;

            this.iDrawLoadingCircle = new DrawLoadingCircleDelegate(ResetInvitationWorker);
            // BeginInvoke runs ResetInvitationWorker on a thread-pool thread, so the UI stays
            // responsive while the default text is built.
            this.iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);
        }

        private void CustomizeInvitations_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // Set before the combo is refilled, because both Items.Clear and the SelectedIndex
                // assignment can raise SelectedValueChanged.
                bVisibleChanged = true;
                Session session = Session.GetSession();

                // When this flag is set, the room lists are fetched again before the combo is
                // filled, and the flag is cleared so the fetch happens only once per setting.
                if (session.bCreateRoomHelper == true)
                {
                    Remoting s = new Remoting();
                    session.PopulateMeetingsWithFolders(s.GetUserMeetingsWithFolders());
                    session.CombineMeetingsList(s.GetUserMeetings());
                    session.bCreateRoomHelper = false;
                }

                cbxCurrentRoom.Items.Clear();
                for (int i = 0; i < session.sortedMeetings.Count; i++)
                {
                    cbxCurrentRoom.BeginUpdate();
                    cbxCurrentRoom.Items.Add(session.sortedMeetings[i]);
                    cbxCurrentRoom.EndUpdate();
                }

                // FindStringExact returns -1 when the current room's name is not in the list, and
                // SelectedIndex -1 leaves no item selected.
                cbxCurrentRoom.SelectedIndex = cbxCurrentRoom.FindStringExact(session.CurrentRoom.Name);
                // The stored invitation is keyed by host and room name.
                string text = XMLConfig.GetCustomInvitationFromXML(ref session.config, session.SHost, session.CurrentRoom.Name);
                if (!String.IsNullOrEmpty(text))
                {
                    // A pending update rewrites the conference and participant lines from the
                    // session values. FlagChangedInvitation then marks the text as changed even
                    // though the baseline below equals it, so a room switch still offers to save.
                    if (session.UpdateInvitationText == true)
                    {
                        session.UpdateInvitationText = false;
                        tbxInvitation.Text = UpdateCustomInvitationText(text);
                        session.FlagChangedInvitation = true;
                    }
                    else
                    {
                        tbxInvitation.Text = text;
                    }

                    // The baseline is taken after any rewrite, so only edits made by the user from
                    // here on differ from it.
                    tempInvitation = tbxInvitation.Text;
                
                    // Pushes the audio values found in the shown text into the session and the
                    // meetings table entry of the current room.
                    ExtractAudioSettings(tbxInvitation.Text);
                }
                else
                {
                    // No stored text for this room, so the default invitation is built on a
                    // thread-pool thread, which also sets the baseline once the text is there.
                    loadingCircleMacOSX.Active = true;
                    loadingCircleMacOSX.Visible = true;

                    sCustomInvitation = text;
                    this.iDrawLoadingCircle = new DrawLoadingCircleDelegate(SetInvitationWorker);
                    this.iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);
                }

                // Cleared only after all selection changes above, so user picks in the combo are
                // handled from now on.
                bVisibleChanged = false;
            }
        }

        /// <summary>
        /// Discards edits by clearing both the text and the baseline; the next show reloads the
        /// stored text for the room.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            tempInvitation = string.Empty;
            tbxInvitation.Text = string.Empty;

            this.Hide();
            Owner.Show();
        }

        private void btnChangeRoom_Click(object sender, EventArgs e)
        {
            this.Hide();

            Owner.Show();
        }

        /// <summary>
        /// Stores the shown text under the current host and room after passing it through
        /// session.EncodeTo64. It then clears text and baseline, so the next show reloads from the
        /// stored configuration.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();

            XMLConfig.SaveCustomInvitationToXML(ref session.config, session.SHost, session.CurrentRoom.Name, session.EncodeTo64(tbxInvitation.Text));
            tempInvitation = string.Empty;
            tbxInvitation.Text = string.Empty;
            
            Owner.Show();
            
            this.Hide();
        }

        /// <summary>
        /// Handles a user's room pick. It offers to save edits for the room being left, switches
        /// session.CurrentRoom, and loads the new room's invitation on a worker thread.
        /// </summary>
        private void cbxCurrentRoom_SelectedValueChanged(object sender, EventArgs e)
        {
            if (bVisibleChanged == true)
                return;

            Session session = Session.GetSession();

            // The prompt appears when the text differs from its baseline, or when the text was
            // rewritten on show. In both cases a non-empty baseline is also required.
            if (tempInvitation != tbxInvitation.Text || session.FlagChangedInvitation == true)
            {
                if (!string.IsNullOrEmpty(tempInvitation))
                {
                    // Reset here so the rewrite made on show triggers at most one prompt.
                    if (session.FlagChangedInvitation == true) session.FlagChangedInvitation = false;
                    DialogResult dialogResult = MessageBox.Show(session.LoadStringFromResource("ChangedInvitationPartial") + session.CurrentRoom.Name + ". " + session.LoadStringFromResource("SaveChangedInvitation"), "Adobe Connect Outlook Add-in", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        // This saves under the room being left, because CurrentRoom is switched
                        // only below; keep this order.
                        XMLConfig.SaveCustomInvitationToXML(ref session.config, session.SHost, session.CurrentRoom.Name, session.EncodeTo64(tbxInvitation.Text));
                    }
                }
            }

            // Looks up the meeting by the selected item's display string, which is the same form
            // that was added to the combo from sortedMeetings.
            session.CurrentRoom = session.GetMeeting(cbxCurrentRoom.SelectedItem.ToString());
            // An empty result makes SetInvitationWorker build a default invitation for the new
            // room.
            sCustomInvitation = XMLConfig.GetCustomInvitationFromXML(ref session.config, session.SHost, session.CurrentRoom.Name);

            loadingCircleMacOSX.Active = true;
            loadingCircleMacOSX.Visible = true;

            this.iDrawLoadingCircle = new DrawLoadingCircleDelegate(SetInvitationWorker);
            this.iDrawLoadingCircle.BeginInvoke(new AsyncCallback(DrawCircleCallback), this);
        }

        /// <summary>
        /// Runs on the pool thread. EndInvoke rethrows a worker exception, which is shown; then the
        /// circle is hidden and the controls the worker locked are unlocked. UpdateUI is
        /// marshalled to the UI thread.
        /// </summary>
        private void DrawCircleCallback(IAsyncResult ar)
        {
            try
            {
                this.iDrawLoadingCircle.EndInvoke(ar);
                this.Invoke(new UpdateUIDelegate(UpdateUI));
            }
            catch (Exception err)
            {
                this.Invoke(new UpdateUIDelegate(UpdateUI));
                SetControlsCurrentRoomState(true);
                MessageBox.Show(err.Message, Session.GetSession().LoadStringFromResource("ExceptionOccurred"));
            }      
        }

        /// <summary>
        /// Stops and hides the loading circle; it must run on the UI thread and is only called
        /// through Invoke from DrawCircleCallback.
        /// </summary>
        private void UpdateUI()
        {      
            loadingCircleMacOSX.Visible = false;
            loadingCircleMacOSX.Active = false;
        }

        /// <summary>
        /// Signature used to re-enter SetInvitationText on the UI thread.
        /// </summary>
        delegate void setInvitationTextDelegate(String text);
        /// <summary>
        /// Sets the invitation text from any thread: off the UI thread it calls itself through
        /// Invoke, which blocks until the UI thread has applied the text.
        /// </summary>
        public void SetInvitationText(String text)
        {
            if (this.InvokeRequired)
            {
                setInvitationTextDelegate d = new setInvitationTextDelegate(SetInvitationText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                tbxInvitation.Text = text;
            }
        }

        delegate void setTempInvitationTextDelegate();
        /// <summary>
        /// Copies the shown text into the baseline from any thread, marshalling to the UI thread
        /// when needed, so the baseline reads the control after the text set just before it.
        /// </summary>
        public void SetTempInvitationText()
        {
            if (this.InvokeRequired)
            {
                setTempInvitationTextDelegate d = new setTempInvitationTextDelegate(SetTempInvitationText);
                this.Invoke(d, new object[] { });
            }
            else
            {
                tempInvitation = tbxInvitation.Text;
            }
        }

        delegate void setComboBoxCurrentRoomStateDelegate(bool bState);
        /// <summary>
        /// Enables or disables every input of the dialog from any thread; enabling also moves the
        /// focus to the room combo.
        /// </summary>
        public void SetControlsCurrentRoomState(bool bState)
        {
            if (this.InvokeRequired)
            {
                setComboBoxCurrentRoomStateDelegate d = new setComboBoxCurrentRoomStateDelegate(SetControlsCurrentRoomState);
                this.Invoke(d, new object[] { bState });
            }
            else
            {
                cbxCurrentRoom.Enabled = bState;
                btnCancel.Enabled = bState;
                btnOK.Enabled = bState;
                btnResetInvitation.Enabled = bState;
                btnCreateRoom.Enabled = bState;
                tbxInvitation.Enabled = bState;
                btnEditAudio.Enabled = bState;
                
                if (bState == true)
                    cbxCurrentRoom.Focus();
            }
        }

        private delegate void UpdateUIDelegate();
        /// <summary>
        /// Signature of the parameterless workers started with BeginInvoke and ended in
        /// DrawCircleCallback.
        /// </summary>
        private delegate void DrawLoadingCircleDelegate();

        /// <summary>
        /// Locks the controls while the default invitation is built, then unlocks them; it does not
        /// touch the baseline.
        /// </summary>
        private void ResetInvitationWorker()
        {
            Session session = Session.GetSession();
            SetControlsCurrentRoomState(false);
            SetInvitationText(session.CreateDefaultInvitationForMeeting(session.CurrentRoom.Name));
            SetControlsCurrentRoomState(true);
        }

        /// <summary>
        /// Shows the stored text if there is one, and otherwise locks the controls and builds a
        /// default invitation. It then sets the baseline to what is now shown and unlocks the
        /// controls. The baseline must follow the text, because both setters run in order on the UI
        /// thread.
        /// </summary>
        private void SetInvitationWorker()
        {
            Session session = Session.GetSession();

            if (!String.IsNullOrEmpty(sCustomInvitation))
            {
                SetInvitationText(sCustomInvitation);
            }
            else
            {
                SetControlsCurrentRoomState(false);
                SetInvitationText(session.CreateDefaultInvitationForMeeting(session.CurrentRoom.Name));
            }
            SetTempInvitationText();
            SetControlsCurrentRoomState(true);
        }

        /// <summary>
        /// Applies the same save prompt as a room switch, but leaves FlagChangedInvitation as it
        /// is. It then hides this dialog and opens a new CreateMeetingRoom form owned by this one.
        /// </summary>
        private void btnCreateRoom_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();

            if (tempInvitation != tbxInvitation.Text || session.FlagChangedInvitation == true)
            {
                if (!string.IsNullOrEmpty(tempInvitation))
                {
                    DialogResult dialogResult = MessageBox.Show(session.LoadStringFromResource("ChangedInvitationPartial") + session.CurrentRoom.Name + ". " + session.LoadStringFromResource("SaveChangedInvitation"), "Adobe Connect Outlook Add-in", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        XMLConfig.SaveCustomInvitationToXML(ref session.config, session.SHost, session.CurrentRoom.Name, session.EncodeTo64(tbxInvitation.Text));
                    }
                }
            }

            this.Hide();

            CreateMeetingRoom newRoom = new CreateMeetingRoom();
            newRoom.Owner = this;
            newRoom.Show();
        }

        /// <summary>
        /// Saves the current text under the current host and room and pulls its audio values into
        /// the session. It then hides this dialog and shows the first form this one owns, so at
        /// least one owned form must exist.
        /// </summary>
        private void btnEditAudio_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            XMLConfig.SaveCustomInvitationToXML(ref session.config, session.SHost, session.CurrentRoom.Name, session.EncodeTo64(tbxInvitation.Text));
            ExtractAudioSettings(tbxInvitation.Text);

            this.Hide();
            OwnedForms[0].Show();
        }

        /// <summary>
        /// Example: label L, text "L 12345\nX". The remainder after L is " 12345\nX", and iEnd is
        /// 6. Substring(1, 6) skips the separator and gives "12345\n", so the session value keeps
        /// the newline and the table value is trimmed. A last line gets its "\n" here. A missing
        /// label clears the table value but leaves the session value as it was.
        /// </summary>
        private void ExtractAudioSettings(string sInvitationText)
        {
            Session session = Session.GetSession();
            // With the line end added, the IndexOf("\n") below always finds an end even for a
            // label on the last line.
            if (!sInvitationText.EndsWith("\n")) sInvitationText += "\n";

            if (sInvitationText.Contains(session.LoadStringFromResource("ConfNumber"))) 
            {
                string tmpstr = sInvitationText;
                int iStart = tmpstr.IndexOf(session.LoadStringFromResource("ConfNumber"));
                tmpstr = tmpstr.Substring(iStart + session.LoadStringFromResource("ConfNumber").Length);
                int iEnd = tmpstr.IndexOf("\n");
                session.ConfNumber = tmpstr.Substring(1, iEnd);
                // The meetings table must hold an entry for the current room's ScoId, both here
                // and in the else branches.
                session.meetingsTable[session.CurrentRoom.ScoId].ConferenceNumber = session.ConfNumber.TrimEnd('\n');
            }
            else
            {
                session.meetingsTable[session.CurrentRoom.ScoId].ConferenceNumber = "";
            }

            // The participant code is handled the same way as the conference number, using its own
            // label.
            if (sInvitationText.Contains(session.LoadStringFromResource("ParticipantCode")))
            {
                string tmpstr = sInvitationText;
                int iStart = tmpstr.IndexOf(session.LoadStringFromResource("ParticipantCode"));
                tmpstr = tmpstr.Substring(iStart + session.LoadStringFromResource("ParticipantCode").Length);
                int iEnd = tmpstr.IndexOf("\n");
                session.ParticipantCode = tmpstr.Substring(1, iEnd);
                session.meetingsTable[session.CurrentRoom.ScoId].ParticipantCode = session.ParticipantCode.TrimEnd('\n');
            }
            else
            {
                session.meetingsTable[session.CurrentRoom.ScoId].ParticipantCode = "";
            }
        }

        /// <summary>
        /// Brings the conference number and participant code lines in line with the session values.
        /// An empty value removes the whole line including its "\n". A set value replaces the line
        /// without its "\n", or is inserted before the ToJoinTheMeetingInv text, which must then be
        /// present. A text whose last line has no "\n" gets one, so every line can be cut at it.
        /// </summary>
        private string UpdateCustomInvitationText(string sInvitationText)
        {
            if (!sInvitationText.EndsWith("\n")) sInvitationText += "\n";

            // An empty session value removes the whole line, including its "\n". Example: with
            // label L and text "A\nL 1\nB\n", the slice "L 1\n" is cut and the result is "A\nB\n".
            // Replace removes every identical copy of that line.
            if (String.IsNullOrEmpty(Session.GetSession().ConfNumber) == true && sInvitationText.Contains(Session.GetSession().LoadStringFromResource("ConfNumber")) == true)
            {
                int indexConfNumber = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ConfNumber"));
                string confNumber = sInvitationText.Substring(indexConfNumber);
                int indexLineEnd = confNumber.IndexOf("\n");
                confNumber = confNumber.Substring(0, indexLineEnd + 1);
                sInvitationText = sInvitationText.Replace(confNumber, "");
            }

            if (String.IsNullOrEmpty(Session.GetSession().ParticipantCode) == true && sInvitationText.Contains(Session.GetSession().LoadStringFromResource("ParticipantCode")) == true)
            {
                int indexPartCode = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ParticipantCode"));
                string partCode = sInvitationText.Substring(indexPartCode);
                int indexLineEnd = partCode.IndexOf("\n");
                partCode = partCode.Substring(0, indexLineEnd + 1);
                sInvitationText = sInvitationText.Replace(partCode, "");
            }
        
            // Example: with ConfNumber "555" and the line "L 111", the slice "L 111" is cut before
            // its "\n" and replaced by "L 555", so the line break is kept.
            if (!String.IsNullOrEmpty(Session.GetSession().ConfNumber))
            {
                if (sInvitationText.Contains(Session.GetSession().LoadStringFromResource("ConfNumber")))
                {
                    int indexConfNumber = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ConfNumber"));
                    string confNumber = sInvitationText.Substring(indexConfNumber);
                    int indexLineEnd = confNumber.IndexOf("\n");
                    confNumber = confNumber.Substring(0, indexLineEnd);
                    sInvitationText = sInvitationText.Replace(confNumber, Session.GetSession().LoadStringFromResource("ConfNumber") + " " + Session.GetSession().ConfNumber);
                }
                else 
                {
                    // Inserted before the join text, so a newly added conference line sits
                    // directly above that text.
                    int indexPMR = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ToJoinTheMeetingInv"));
                    sInvitationText = sInvitationText.Insert(indexPMR, Session.GetSession().LoadStringFromResource("ConfNumber") + " " + Session.GetSession().ConfNumber + "\n");          
                }
            }

            if (!String.IsNullOrEmpty(Session.GetSession().ParticipantCode))
            {
                if (sInvitationText.Contains(Session.GetSession().LoadStringFromResource("ParticipantCode")))
                {
                    int indexPartCode = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ParticipantCode"));
                    string partCode = sInvitationText.Substring(indexPartCode);
                    int indexLineEnd = partCode.IndexOf("\n");
                    partCode = partCode.Substring(0, indexLineEnd);
                    sInvitationText = sInvitationText.Replace(partCode, Session.GetSession().LoadStringFromResource("ParticipantCode") + " " + Session.GetSession().ParticipantCode);
                }
                else
                {
                    int indexPMR = sInvitationText.IndexOf(Session.GetSession().LoadStringFromResource("ToJoinTheMeetingInv"));
                    // Inserted after any conference line added above and followed by a blank line.
                    // Example: with both values set and text "T\n", the result is "L1 1\nL2
                    // 2\n\nT\n".
                    sInvitationText = sInvitationText.Insert(indexPMR, Session.GetSession().LoadStringFromResource("ParticipantCode") + " " + Session.GetSession().ParticipantCode + "\n\n");          
                }
            }
            
            return sInvitationText;
        }

        private void CustomizeInvitations_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close is turned into a hide; an exit or shutdown closes the form.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            this.Hide();
        }

        /// <summary>
        /// Opens the user guide PDF kept next to the assembly that holds Session. The CodeBase URI
        /// is turned into a local folder path, and Process.Start opens the document with its
        /// associated program; any failure is shown in a message box.
        /// </summary>
        private void CustomizeInvitations_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session session = Session.GetSession();

            try
            {
                string path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                string userGuideName = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                Process.Start(path + @"\" + userGuideName);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, session.LoadStringFromResource("ExceptionOccurred"));
            }
            
        }
    }

    /// <summary>
    /// Dialog for creating a meeting on behalf of another user; like CustomizeInvitations, it is
    /// hidden and reshown, and reloads its data on each show.
    /// </summary>
    public class ChooseDelegatorMeeting : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Button btnSelect;
        private Button button1;
        private PictureBox pictureBox1;
        private Panel panel2;
        private RichTextBox lblInfo;
        private Label lblUsers;
        private ListBox lbxUsers;
        private Label lblMeetingName;
        private TextBox tbxMeetingName;

        public ChooseDelegatorMeeting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each time the dialog is shown, it fetches and sorts the users again, refills the list,
        /// selects the first user if there is one, and clears the name field.
        /// </summary>
        private void ChooseDelegatorMeeting_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                Session session = Session.GetSession();
                Remoting remoting = new Remoting();
                session.PopulateUsers(remoting.GetConnectUsers());
                session.SortUsers();

                lbxUsers.Items.Clear();
                foreach (string user in session.sortedUsers)
                {
                    lbxUsers.Items.Add(user);
                }
                if (lbxUsers.Items.Count > 0)
                    lbxUsers.SelectedIndex = 0;
                tbxMeetingName.Text = string.Empty;
            }
        }

        /// <summary>
        /// Creates the room with the on-behalf text and the chosen user's name in its name, so that
        /// the delegated meetings list finds it, with both users as hosts.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            // A name made only of whitespace counts as empty; the dialog then stays open.
            if (String.IsNullOrEmpty(tbxMeetingName.Text.Trim()))
            {
                MessageBox.Show(session.LoadStringFromResource("EnterMeetingName"), "Adobe Connect Outlook Add-in");
                return;
            }

            ConnectUser delegator = session.usersTable[lbxUsers.SelectedItem.ToString()];
            Remoting remoting = new Remoting();
            // Example: meeting name "Weekly" and a user named "Sam" give "Weekly", then the
            // on-behalf text, then "Sam", each separated by one space.
            string name = tbxMeetingName.Text + " " + session.LoadStringFromResource("OnBehalfPartialText") + " " + delegator.SUserName;
            // On a failed creation the dialog stays open with its input kept.
            if (!remoting.CreateDelegatedMeeting(name, "", delegator.SUserPrincipalID))
                return;

            // The meeting lists are refreshed so the new room is included when the owner form next
            // reads them.
            session.PopulateMeetingsWithFolders(remoting.GetUserMeetingsWithFolders());
            session.CombineMeetingsList(remoting.GetUserMeetings());
            this.Hide();
            this.Owner.Show();
        }

        /// <summary>
        /// Returns to the owner form without creating anything.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Hide();
            this.Owner.Show();
        }

        private void ChooseDelegatorMeeting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close goes back to the owner; an exit or shutdown closes the form.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            if (e.Cancel)
                button1_Click(sender, e);
        }

        /// <summary>
        /// Opens the same user guide as the invitations dialog, with the same path rules and error
        /// display.
        /// </summary>
        private void ChooseDelegatorMeeting_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session session = Session.GetSession();

            try
            {
                string path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                string userGuideName = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                Process.Start(path + @"\" + userGuideName);
                
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, session.LoadStringFromResource("ExceptionOccurred"));
            }
        }

        /// <summary>
        /// Disposes the designer components container when disposing, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: most sizes, positions and texts come from the form's resources,
        /// and the show, close and help handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseDelegatorMeeting));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSelect = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.RichTextBox();
            this.lblUsers = new System.Windows.Forms.Label();
            this.lbxUsers = new System.Windows.Forms.ListBox();
            this.lblMeetingName = new System.Windows.Forms.Label();
            this.tbxMeetingName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnSelect
            // 
            resources.ApplyResources(this.btnSelect, "btnSelect");
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ConnectOutlookAddIn.Properties.Resources.AC_logo_big;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblInfo);
            this.panel2.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.ReadOnly = true;
            // 
            // lblUsers
            // 
            resources.ApplyResources(this.lblUsers, "lblUsers");
            this.lblUsers.Name = "lblUsers";
            // 
            // lbxUsers
            // 
            resources.ApplyResources(this.lbxUsers, "lbxUsers");
            this.lbxUsers.Name = "lbxUsers";
            // 
            // lblMeetingName
            // 
            resources.ApplyResources(this.lblMeetingName, "lblMeetingName");
            this.lblMeetingName.Name = "lblMeetingName";
            // 
            // tbxMeetingName
            // 
            resources.ApplyResources(this.tbxMeetingName, "tbxMeetingName");
            this.tbxMeetingName.Name = "tbxMeetingName";
            // 
            // ChooseDelegatorMeeting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUsers);
            this.Controls.Add(this.lbxUsers);
            this.Controls.Add(this.lblMeetingName);
            this.Controls.Add(this.tbxMeetingName);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ChooseDelegatorMeeting";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ChooseDelegatorMeeting_HelpRequested);
            this.VisibleChanged += new System.EventHandler(this.ChooseDelegatorMeeting_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseDelegatorMeeting_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
