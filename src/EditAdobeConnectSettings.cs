/*
 * Settings dialog for the add-in's login, password, server, default room and SSL choice, backed by
 * the Session singleton, the current user's registry key and the per-user XML config. The
 * constructor fills login and password from the registry, and VisibleChanged refills the rest from
 * Session each time the form appears. Login and Edit Default Room copy the text boxes into fields,
 * disable both buttons and show the spinner. They then run a worker on a thread-pool thread
 * through the delegate's BeginInvoke. The worker logs in through Remoting, loads meetings into
 * Session and updates the XML config, reaching controls only through helpers that re-enter
 * themselves on the UI thread via Invoke. A completion callback calls EndInvoke and then UpdateUI,
 * which hides the spinner; OK writes the registry and hides the form rather than closing it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ConnectOutlookAddIn
{
    public partial class EditAdobeConnectSettings : Form
    {
        #region private variables
        /// <summary>
        /// Snapshot of the four text boxes, taken on the UI thread just before a worker starts, so
        /// the worker reads these strings instead of the controls.
        /// </summary>
        string sUsername;
        string sPassword;
        string sServer;
        string sDefaultRoom;

        delegate void DrawLoadingCircleDelegate();
        /// <summary>
        /// Holds whichever worker is running. The completion callback calls EndInvoke on this
        /// field, which must still be the instance that BeginInvoke was called on.
        /// </summary>
        DrawLoadingCircleDelegate iDrawLoadingCircle; //BeginInvoke pattern

        #endregion

        #region Initialization

        public EditAdobeConnectSettings()
        {
            // InitializeComponent must run first, because InitRegistrySettings writes into text
            // boxes that it creates.
            InitializeComponent();
            InitRegistrySettings();
        }

        [DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        /// <summary>
        /// After every message the form handles, the caret is hidden in lblModifyExistingSettings,
        /// a read-only RichTextBox used as a label, so no blinking cursor shows in it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            HideCaret(this.lblModifyExistingSettings.Handle);
        }

        #endregion

        #region Event Handlers

        #region Login TextBox events

        /// <summary>
        /// Clears the box only when it still holds the exact placeholder that InitRegistrySettings
        /// uses when no Login value is stored; any other text is kept.
        /// </summary>
        private void OnLoginTextBoxClick(object sender, EventArgs e)
        {
            if (textBoxLogin.Text == "username@company.com")
            {
                textBoxLogin.Clear();
            }
        }

        #endregion

        #region Login Form UI Events

        /// <summary>
        /// Discards edits by reloading login and password through the session, marks the session
        /// logged out even if a login had succeeded, and hides the form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Session meetingPluginSession = Session.GetSession();

            this.textBoxLogin.Text = meetingPluginSession.GetUserNameFromRegistry();
            this.textBoxPassword.Text = meetingPluginSession.GetUserPasswordFromRegistry();
            
            meetingPluginSession.bIsLoggedIn = false;
            
            this.Hide();
        }

        /// <summary>
        /// Copies the login text into the session email. When it differs from SPreviousUser and is
        /// empty, the server list is cleared unless the server is an admin one, and XML saving is
        /// turned off. The form then hides and shows OwnedForms[0], so at least one owned form must
        /// exist or the index throws.
        /// </summary>
        private void btnEditServer_Click(object sender, EventArgs e)
        {
            Session meetingPluginSession = Session.GetSession();
            meetingPluginSession.StrEmail = textBoxLogin.Text;
            if (meetingPluginSession.StrEmail != meetingPluginSession.SPreviousUser)
            {
                if (string.IsNullOrEmpty(meetingPluginSession.StrEmail))
                {
                    if (!meetingPluginSession.BIsAdminServer)
                    {
                        meetingPluginSession.servers.Clear();
                    }
                    meetingPluginSession.BSaveXml = false;
                }
            }
            this.Hide();
            this.OwnedForms[0].Show();
        }

        /// <summary>
        /// Same setup as btnLogin_Click, but it runs EditLoginWorker. On success that worker opens
        /// OwnedForms[1] instead of showing the success icon.
        /// </summary>
        private void btnEditDefaultRoom_Click(object sender, EventArgs e)
        {
            panel3.Visible = true;
            loadingCircleMacOSX.Active = true;
            loadingCircleMacOSX.Visible = true;

            sUsername = textBoxLogin.Text;
            sPassword = textBoxPassword.Text;
            sServer = textBoxServer.Text;
            sDefaultRoom = textBoxDefaultRoom.Text;

            // Both are disabled so another click cannot start a second worker over
            // iDrawLoadingCircle. UpdateUI re-enables them when the worker ends.
            btnLogin.Enabled = false;
            btnEditDefaultRoom.Enabled = false;

            iDrawLoadingCircle = EditLoginWorker;
            // The delegate's BeginInvoke runs EditLoginWorker on a thread-pool thread.
            // EditButtonDrawCircleCallback runs there when it returns, and the form passed as
            // state is not read.
            iDrawLoadingCircle.BeginInvoke(EditButtonDrawCircleCallback, this);
        }

        /// <summary>
        /// Fires on both hide and show. The SSL box syncs in both cases, and when its value changes
        /// this raises CheckedChanged, which writes SSL to the config. Everything else runs only
        /// when the form becomes visible.
        /// </summary>
        private void EditAdobeConnectSettings_VisibleChanged(object sender, EventArgs e)
        {
            Session meetingPluginSession = Session.GetSession();
            checkBoxAlwaysUseSSL.Checked = meetingPluginSession.AlwaysUseSSL;
            if (Visible == true)
            {
                // Nothing in this class enables btnEditServer again once this disables it.
                if (meetingPluginSession.bAdminChangeServer == false)
                {
                    btnEditServer.Enabled = false;    
                 }

                if (!string.IsNullOrEmpty(meetingPluginSession.SLoginName))
                {
                    textBoxLogin.Text = meetingPluginSession.SLoginName;
                }
                pbSuccess.Visible = false;
                pbFailed.Visible = false;
                // Without a server, the box shows a placeholder and both worker buttons are
                // disabled; otherwise the workers would read that placeholder text as sServer.
                if (string.IsNullOrEmpty(meetingPluginSession.CurrentServer))
                {
                    textBoxServer.Text = meetingPluginSession.LoadStringFromResource("ClickEditServer");
                    btnLogin.Enabled = false;
                    btnEditDefaultRoom.Enabled = false;
                }
                else
                {
                    textBoxServer.Text = meetingPluginSession.CurrentServer;
                    btnLogin.Enabled = true;
                    btnEditDefaultRoom.Enabled = true;
                    textBoxServer.Refresh();

                }
                // Reads DefaultMeetingRoom.Name directly, so DefaultMeetingRoom must be non-null
                // whenever the form is shown.
                if(string.IsNullOrEmpty(meetingPluginSession.DefaultMeetingRoom.Name))
                {
                    textBoxDefaultRoom.Text = meetingPluginSession.LoadStringFromResource("ClickEditRoom");
                }
                else
                {
                    textBoxDefaultRoom.Text = meetingPluginSession.DefaultMeetingRoom.Name;
                }
            }
        }

        private void EditAdobeConnectSettings_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it if absent. When
        /// nothing is stored, the login shows the placeholder. The password default is the
        /// encrypted form of "password", which decrypts back so the box shows that word.
        /// </summary>
        void InitRegistrySettings()
        {
            AESEncrypt aesEncrypt = new AESEncrypt();

            RegistryKey regKey = Registry.CurrentUser;
            regKey = regKey.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");

            this.textBoxLogin.Text = (string)regKey.GetValue("Login", "username@company.com");
            this.textBoxPassword.Text =
                aesEncrypt.DecryptString(
                (string)regKey.GetValue("Password", aesEncrypt.EncryptToString("password")));
            regKey.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveSettingsToRegistry();
            Session.GetSession().SLoginName = textBoxLogin.Text;
            if (System.IO.File.Exists(Session.GetUserDataPath() + @"\" + textBoxLogin.Text + ".xml"))
            {
                XMLConfig.SetSSLToXML(ref Session.GetSession().config, checkBoxAlwaysUseSSL.Checked);
                XMLConfig.SaveXML(); 
            }
            this.Hide();
        }

        /// <summary>
        /// Overwrites both values on each call. The password is stored only as AESEncrypt output,
        /// which InitRegistrySettings decrypts on the next construction.
        /// </summary>
        private void SaveSettingsToRegistry()
        {
            AESEncrypt aesEncrypt = new AESEncrypt();

            RegistryKey regKey = Registry.CurrentUser;
            regKey = regKey.CreateSubKey(@"Software\Adobe\Adobe Connect Outlook Add-in\Settings");
            regKey.SetValue("Login", this.textBoxLogin.Text);
            regKey.SetValue("Password", aesEncrypt.EncryptToString(this.textBoxPassword.Text));
            regKey.Close();
        }

        private void textBoxLogin_Enter(object sender, EventArgs e)
        {
            Session meetingPluginSession = Session.GetSession();
            meetingPluginSession.SPreviousUser = textBoxLogin.Text;
        }

        /// <summary>
        /// Pushes the new state into the session and config as soon as it changes, without waiting
        /// for OK. btnCancel_Click leaves the value as set. Setting Checked in VisibleChanged also
        /// reaches here.
        /// </summary>
        private void checkBoxAlwaysUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxAlwaysUseSSL.Checked == true)
            {
                Session meetingPluginSession = Session.GetSession();
                meetingPluginSession.AlwaysUseSSL = true;
                XMLConfig.SetSSLToXML(ref meetingPluginSession.config, meetingPluginSession.AlwaysUseSSL);
            }
            else if(checkBoxAlwaysUseSSL.Checked == false)
            {
                Session meetingPluginSession = Session.GetSession();
                meetingPluginSession.AlwaysUseSSL = false;
                XMLConfig.SetSSLToXML(ref meetingPluginSession.config, meetingPluginSession.AlwaysUseSSL);
            }
        }

        #endregion 

        delegate void UpdateUIDelegate();

		/// <summary>
		/// Runs on the pool thread after LoginWorker returns. EndInvoke completes the async call;
		/// the worker catches its own exceptions, so EndInvoke does not see them. Invoke then
		/// blocks until UpdateUI has run on the UI thread.
		/// </summary>
		private void DrawCircleCallback(IAsyncResult ar)
		{
			iDrawLoadingCircle.EndInvoke(ar);
			this.Invoke(new UpdateUIDelegate(UpdateUI));
		}


        /// <summary>
        /// Same completion steps as DrawCircleCallback, for the EditLoginWorker path.
        /// </summary>
        private void EditButtonDrawCircleCallback(IAsyncResult ar)
        {
			iDrawLoadingCircle.EndInvoke(ar);
			this.Invoke(new UpdateUIDelegate(UpdateUI));
        }

		/// <summary>
		/// Runs after every worker finishes, whatever the outcome, so both buttons are re-enabled
		/// even after a failed or thrown login.
		/// </summary>
		private void UpdateUI()
		{
			panel3.Visible = false;
			btnLogin.Enabled = true;
			btnEditDefaultRoom.Enabled = true;
			loadingCircleMacOSX.Visible = false;
			loadingCircleMacOSX.Active = false;
		}

		delegate void hideFormAndOpenOwnedFormDelegate();
		/// <summary>
		/// Called from the worker thread: Invoke re-calls this method on the UI thread and waits.
		/// The UI-thread branch hides the form and shows OwnedForms[1], so two owned forms must
		/// exist.
		/// </summary>
		public void HideFormAndOpenOwnedForm()
		{
			if (this.InvokeRequired)
			{
				hideFormAndOpenOwnedFormDelegate d = new hideFormAndOpenOwnedFormDelegate(HideFormAndOpenOwnedForm);
				this.Invoke(d, new object[] { });
			}
			else
			{
				this.Hide();
				this.OwnedForms[1].Show();
			}
		}

		delegate void finishLoginDelegate();
		/// <summary>
		/// UI-thread branch: shows the success icon and records the default room for the server
		/// text shown in the form. It writes an empty room name when the session has none.
		/// </summary>
		public void FinishLogin()
		{
			if (this.InvokeRequired)
			{
				finishLoginDelegate d = new finishLoginDelegate(FinishLogin);
				this.Invoke(d, new object[] { });
			}
			else
			{
				btnEditDefaultRoom.Enabled = true;
				pbSuccess.Visible = true;
				btnLogin.Enabled = true;
				if(!string.IsNullOrEmpty(Session.GetSession().DefaultMeetingRoom.Name))
				{
					XMLConfig.AddDefaultMeetingToXML(ref Session.GetSession().config, this.textBoxServer.Text, Session.GetSession().DefaultMeetingRoom.Name);
				}
				else
				{
					XMLConfig.AddDefaultMeetingToXML(ref Session.GetSession().config, this.textBoxServer.Text, "");
				}
			}
		}

		delegate void failedLoginDelegate();
		/// <summary>
		/// Only swaps the icons; the buttons are re-enabled later by UpdateUI through the
		/// completion callback.
		/// </summary>
		public void FailedLogin()
		{
			if (this.InvokeRequired)
			{
				failedLoginDelegate d = new failedLoginDelegate(FailedLogin);
				this.Invoke(d, new object[] { });
			}
			else
			{
				pbSuccess.Visible = false;
				pbFailed.Visible = true;
			}
		}



        private void EditAdobeConnectSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close is cancelled and the form only hides, so the same instance can be
            // shown again; an application exit or a system shutdown goes through. VisibleChanged
            // repopulates it each time.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            this.Hide();
        }

        /// <summary>
        /// Spinner on, fields snapshotted and both buttons disabled, in that order, before the
        /// background worker starts. UpdateUI undoes the first and last steps.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            panel3.Visible = true;
            loadingCircleMacOSX.Active = true;
            loadingCircleMacOSX.Visible = true;

            sUsername = textBoxLogin.Text;
            sPassword = textBoxPassword.Text;
            sServer = textBoxServer.Text;
            sDefaultRoom = textBoxDefaultRoom.Text;

            btnLogin.Enabled = false;
            btnEditDefaultRoom.Enabled = false;

            iDrawLoadingCircle = LoginWorker;
            iDrawLoadingCircle.BeginInvoke(DrawCircleCallback, this);
        }

        /// <summary>
        /// Background login. BeginLogin clears old icons. A false LogIn shows the failure icon and
        /// returns before any session state changes. On success, meetings, login flags, add-in
        /// buttons, config, servers and the host flag are set in turn, then FinishLogin runs.
        /// </summary>
        private void LoginWorker()
        {
            try
            {
                Remoting rm = new Remoting();
                Session meetingPluginSession = Session.GetSession();
                BeginLogin();

                if (!rm.LogIn(sUsername, sPassword, sServer))
                {
                    FailedLogin();
                    return;
                }

                meetingPluginSession.PopulateMeetingsWithFolders(rm.GetUserMeetingsWithFolders());
                meetingPluginSession.CombineMeetingsList(rm.GetUserMeetings());

                meetingPluginSession.bPrefChangedServer = false;
                meetingPluginSession.BIsAdminServer = false;
                meetingPluginSession.bIsLoggedIn = true;

                Globals.ThisAddIn.EnableButtons();

                meetingPluginSession.SLoginName = sUsername;
                meetingPluginSession.SPreviousUser = sUsername;

                meetingPluginSession.BSaveXml = true;

                //init servers from xml first

                meetingPluginSession.SFile = Session.GetUserDataPath() + @"\" + meetingPluginSession.StrEmail + ".xml";
                meetingPluginSession.config = XMLConfig.InitConfigXML();
                // If the user had a room shown (not the placeholder), the stored room for sServer
                // decides: none means BlankDefaultRoom, otherwise XMLDefaultRoom. A placeholder
                // instead records an empty room for CurrentServer.
                if (sDefaultRoom != meetingPluginSession.LoadStringFromResource("ClickEditRoom"))
                {
                    if (string.IsNullOrEmpty(XMLConfig.GetDefaultMeetingRoomFromXML(meetingPluginSession.config, sServer)))
                    {
                        BlankDefaultRoom();
                    }
                    else
                        XMLDefaultRoom();
                }
                else
                {
                    XMLConfig.AddDefaultMeetingToXML(ref meetingPluginSession.config, meetingPluginSession.CurrentServer, "");
                }

                XMLConfig.InitSessionFromXML(meetingPluginSession.StrEmail, sServer);       

                rm.LoadSession();

                // Each server in the session list is added to the config with an empty second
                // value. sServer is then recorded as the default server.
                foreach (string sTmpServer in meetingPluginSession.servers)
                {
                    XMLConfig.AddServerToXML(ref meetingPluginSession.config, sTmpServer, "");
                }
                XMLConfig.AddDefaultServerToXML(ref meetingPluginSession.config, sServer);
                UpdateDefaultRoom(); 

                // Host if the user is in either group; "admins" is checked only when "live-admins"
                // returns false.
                meetingPluginSession.IsMeetingHost = rm.IsUserMemberOfGroup("live-admins") || rm.IsUserMemberOfGroup("admins");

				FinishLogin();
            }
            catch (Exception exc)
            {
                MessageBox.Show(Session.GetSession().LoadStringFromResource("ExceptionOccurred"), "Adobe Connect Outlook Add-in");
                TextFileLogger errorLogger = new TextFileLogger();
                errorLogger.LogError(exc);

            }
        }

        /// <summary>
        /// Same steps as LoginWorker, except it skips UpdateDefaultRoom and ends with
        /// HideFormAndOpenOwnedForm instead of FinishLogin.
        /// </summary>
        private void EditLoginWorker()
        {
            try
            {
                Remoting rm = new Remoting();
                Session meetingPluginSession = Session.GetSession();
                BeginLogin();

                if (!rm.LogIn(sUsername, sPassword, sServer))
                {
                    FailedLogin();
                    return;
                }

                meetingPluginSession.PopulateMeetingsWithFolders(rm.GetUserMeetingsWithFolders());
                meetingPluginSession.CombineMeetingsList(rm.GetUserMeetings());

                meetingPluginSession.bPrefChangedServer = false;
                meetingPluginSession.BIsAdminServer = false;
                meetingPluginSession.bIsLoggedIn = true;

                Globals.ThisAddIn.EnableButtons();

                meetingPluginSession.SLoginName = sUsername;
                meetingPluginSession.SPreviousUser = sUsername;

                meetingPluginSession.BSaveXml = true;

                //init servers from xml first

                meetingPluginSession.SFile = Session.GetUserDataPath() + @"\" + meetingPluginSession.StrEmail + ".xml";
                meetingPluginSession.config = XMLConfig.InitConfigXML();
                if (sDefaultRoom != meetingPluginSession.LoadStringFromResource("ClickEditRoom"))
                {
                    if (string.IsNullOrEmpty(XMLConfig.GetDefaultMeetingRoomFromXML(meetingPluginSession.config, sServer)))
                    {
                        BlankDefaultRoom();
                    }
                    else
                        XMLDefaultRoom();
                }
                else
                {
                    XMLConfig.AddDefaultMeetingToXML(ref meetingPluginSession.config, meetingPluginSession.CurrentServer, "");
                }

                XMLConfig.InitSessionFromXML(meetingPluginSession.StrEmail, sServer);

                rm.LoadSession();

                foreach (string sTmpServer in meetingPluginSession.servers)
                {
                    XMLConfig.AddServerToXML(ref meetingPluginSession.config, sTmpServer, "");
                }
                XMLConfig.AddDefaultServerToXML(ref meetingPluginSession.config, sServer);

                meetingPluginSession.IsMeetingHost = rm.IsUserMemberOfGroup("live-admins") || rm.IsUserMemberOfGroup("admins");

                HideFormAndOpenOwnedForm();
            }
            catch (Exception exc)
            {
                MessageBox.Show(Session.GetSession().LoadStringFromResource("ExceptionOccurred"), "Adobe Connect Outlook Add-in");
                TextFileLogger errorLogger = new TextFileLogger();
                errorLogger.LogError(exc);

            }
        }

        delegate void updateDefaultRoomDelegate();
        /// <summary>
        /// Overwrites the box only when the session has a named room. Otherwise it leaves what
        /// BlankDefaultRoom or XMLDefaultRoom put there.
        /// </summary>
        void UpdateDefaultRoom()
        {
            if (this.InvokeRequired)
            {
                updateDefaultRoomDelegate d = new updateDefaultRoomDelegate(UpdateDefaultRoom);
                this.Invoke(d, new object[] { });
            }
            else
            {
                if(!string.IsNullOrEmpty(Session.GetSession().DefaultMeetingRoom.Name))
                {
                    textBoxDefaultRoom.Text = Session.GetSession().DefaultMeetingRoom.Name;
                }
            }
        }

        delegate void blankDefaultRoomDelegate();
        /// <summary>
        /// Restores the placeholder and replaces the session's room with a new Meeting.
        /// VisibleChanged reads Name from that Meeting the next time the form shows.
        /// </summary>
        void BlankDefaultRoom()
        {
            if (this.InvokeRequired)
            {
                blankDefaultRoomDelegate d = new blankDefaultRoomDelegate(BlankDefaultRoom);
                this.Invoke(d, new object[] { });
            }
            else
            {
                textBoxDefaultRoom.Text = Session.GetSession().LoadStringFromResource("ClickEditRoom");
                Session.GetSession().DefaultMeetingRoom = new Meeting();
            }
        }

        private void OnLoginTxtBoxDoubleClick(object sender, MouseEventArgs e)
        {
            textBoxLogin.SelectAll();
        }

        /// <summary>
        /// Selects all text on entry, so typing replaces the whole login.
        /// </summary>
        private void OnLoginTxtBoxEnter(object sender, EventArgs e)
        {
            textBoxLogin.SelectAll();
        }

        delegate void xmlDefaultRoomDelegate();
        /// <summary>
        /// Looks up the room for the session's CurrentServer and shows it. The worker checked
        /// emptiness for sServer.
        /// </summary>
        void XMLDefaultRoom()
        {
            if (this.InvokeRequired)
            {
                xmlDefaultRoomDelegate d = new xmlDefaultRoomDelegate(XMLDefaultRoom);
                this.Invoke(d, new object[] { });
            }
            else
            {
                textBoxDefaultRoom.Text = XMLConfig.GetDefaultMeetingRoomFromXML(Session.GetSession().config, Session.GetSession().CurrentServer);
            }
        }

        delegate void beginLoginDelegate();
        /// <summary>
        /// Both workers call this first, so an icon from an earlier attempt is not shown during a
        /// new one.
        /// </summary>
        void BeginLogin()
        {
            if (this.InvokeRequired)
            {
                beginLoginDelegate d = new beginLoginDelegate(BeginLogin);
                this.Invoke(d, new object[] { });
            }
            else
            {
                pbFailed.Visible = false;
                pbSuccess.Visible = false;
            }
        }

        /// <summary>
        /// The F1 handler takes the folder of the assembly that defines Session, converting
        /// CodeBase to a local path, and opens the guide PDF there with the shell's default
        /// handler. A missing file or no handler throws, and the message is shown in a box.
        /// </summary>
        private void EditAdobeConnectSettings_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Session meetingPluginSession = Session.GetSession();
            try
            {
                   string sPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(Session)).CodeBase).LocalPath);
                   string sPdfName = "AdobeConnectAdd-in_for_MicrosoftOutlook_UserGuide.pdf";
                   Process.Start(sPath + @"\" + sPdfName);

                    
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, meetingPluginSession.LoadStringFromResource("ExceptionOccurred"));
            }
        }

        #endregion

        /// <summary>
        /// Enter ('\r') in the login box acts as OK: it saves to the registry and hides the form.
        /// </summary>
        private void textBoxLogin_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                btnOK_Click(sender, e);
             }
        }

        /// <summary>
        /// Enter in the password box also acts as OK.
        /// </summary>
        private void textBoxPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                btnOK_Click(sender, e);
             }



        }

    }
}
