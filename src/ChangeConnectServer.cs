/*
 * Dialog that picks or types the current server and records it in the session's server list and
 * config. It is shown and hidden but never closed. Each show refills the list from Session. OK and
 * Cancel both hide it and show its Owner. When Session.BChangedServer was set, OK also signs in
 * with the registry login and reloads the rooms.
 */
using System;
using System.Windows.Forms;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Lets the user pick a known server or type a new one. Opened from Preferences, and from My
    /// Meetings (BChangedServer), where OK also signs in to the new server and lists its rooms.
    /// </summary>
    public class ChangeConnectServer : Form
    {
        private Label lblServer;
        private ComboBox cbxServers;
        private Button btnOK;
        private Button btnCancel;

        public ChangeConnectServer()
        {
            InitializeComponent();
        }

        private void ChangeConnectServer_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every show, so the list includes servers added since the last show, and it
            // skips empty names and duplicates.
            if (this.Visible)
            {
                Session session = Session.GetSession();
                cbxServers.Items.Clear();
                foreach (string server in session.servers)
                {
                    if (!string.IsNullOrEmpty(server) && !cbxServers.Items.Contains(server))
                        cbxServers.Items.Add(server);
                }
                cbxServers.Text = session.CurrentServer;
                // The admin's setup.ini can lock the server.
                cbxServers.Enabled = session.bAdminChangeServer;
                btnOK.Enabled = session.bAdminChangeServer;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            string server = cbxServers.Text.Trim();
            if (string.IsNullOrEmpty(server))
                return;

            session.CurrentServer = server;
            if (!session.servers.Contains(server))
                session.servers.Add(server);
            // AddServerToXML keeps an existing server entry as it is, so picking a known server
            // adds no new entry to the config.
            XMLConfig.AddServerToXML(ref session.config, server, "");
            session.bPrefChangedServer = true;

            if (session.BChangedServer)
            {
                // The flag is cleared before signing in, so the next OK only changes the server.
                // Rooms are reloaded only when LogIn returns true.
                session.BChangedServer = false;
                Remoting remoting = new Remoting();
                if (remoting.LogIn(session.GetUserNameFromRegistry(), session.GetUserPasswordFromRegistry(), server))
                {
                    session.PopulateMeetingsWithFolders(remoting.GetUserMeetingsWithFolders());
                    session.CombineMeetingsList(remoting.GetUserMeetings());
                }
            }
            this.Hide();
            this.Owner.Show();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Session.GetSession().BChangedServer = false;
            this.Hide();
            this.Owner.Show();
        }

        private void ChangeConnectServer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close is cancelled and handled as Cancel, so this instance stays alive for its
            // Owner to show again.
            e.Cancel = true;
            btnCancel_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.lblServer = new System.Windows.Forms.Label();
            this.cbxServers = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(12, 15);
            this.lblServer.Name = "lblServer";
            this.lblServer.Text = "Server address (host or host:port):";
            // 
            // cbxServers
            // 
            this.cbxServers.Location = new System.Drawing.Point(12, 38);
            this.cbxServers.Name = "cbxServers";
            this.cbxServers.Size = new System.Drawing.Size(316, 21);
            this.cbxServers.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(172, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(253, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ChangeConnectServer
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(340, 113);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.cbxServers);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeConnectServer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Change server";
            this.VisibleChanged += new System.EventHandler(this.ChangeConnectServer_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangeConnectServer_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
