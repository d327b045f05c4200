namespace ConnectOutlookAddIn
{
    partial class EditAdobeConnectSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditAdobeConnectSettings));
            this.lblLogin = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblDefaultRoom = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxAlwaysUseSSL = new System.Windows.Forms.CheckBox();
            this.btnEditServer = new System.Windows.Forms.Button();
            this.btnEditDefaultRoom = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.textBoxLogin = new System.Windows.Forms.RichTextBox();
            this.textBoxDefaultRoom = new System.Windows.Forms.RichTextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.pbSuccess = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblModifyExistingSettings = new System.Windows.Forms.RichTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.loadingCircleMacOSX = new MRG.Controls.UI.LoadingCircle();
            this.pbFailed = new System.Windows.Forms.PictureBox();
            this.textBoxServer = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbSuccess)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFailed)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLogin
            // 
            resources.ApplyResources(this.lblLogin, "lblLogin");
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.UseWaitCursor = true;
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.UseWaitCursor = true;
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            this.lblServer.UseWaitCursor = true;
            // 
            // lblDefaultRoom
            // 
            resources.ApplyResources(this.lblDefaultRoom, "lblDefaultRoom");
            this.lblDefaultRoom.Name = "lblDefaultRoom";
            this.lblDefaultRoom.UseWaitCursor = true;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPassword_KeyPress);
            // 
            // checkBoxAlwaysUseSSL
            // 
            this.checkBoxAlwaysUseSSL.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.checkBoxAlwaysUseSSL, "checkBoxAlwaysUseSSL");
            this.checkBoxAlwaysUseSSL.Name = "checkBoxAlwaysUseSSL";
            this.checkBoxAlwaysUseSSL.UseVisualStyleBackColor = true;
            this.checkBoxAlwaysUseSSL.CheckedChanged += new System.EventHandler(this.checkBoxAlwaysUseSSL_CheckedChanged);
            // 
            // btnEditServer
            // 
            this.btnEditServer.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.btnEditServer, "btnEditServer");
            this.btnEditServer.Name = "btnEditServer";
            this.btnEditServer.UseVisualStyleBackColor = true;
            this.btnEditServer.Click += new System.EventHandler(this.btnEditServer_Click);
            // 
            // btnEditDefaultRoom
            // 
            this.btnEditDefaultRoom.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.btnEditDefaultRoom, "btnEditDefaultRoom");
            this.btnEditDefaultRoom.Name = "btnEditDefaultRoom";
            this.btnEditDefaultRoom.UseVisualStyleBackColor = true;
            this.btnEditDefaultRoom.Click += new System.EventHandler(this.btnEditDefaultRoom_Click);
            // 
            // btnOK
            // 
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.DetectUrls = false;
            resources.ApplyResources(this.textBoxLogin, "textBoxLogin");
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Click += new System.EventHandler(this.OnLoginTextBoxClick);
            this.textBoxLogin.Enter += new System.EventHandler(this.OnLoginTxtBoxEnter);
            this.textBoxLogin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxLogin_KeyPress);
            this.textBoxLogin.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnLoginTxtBoxDoubleClick);
            // 
            // textBoxDefaultRoom
            // 
            resources.ApplyResources(this.textBoxDefaultRoom, "textBoxDefaultRoom");
            this.textBoxDefaultRoom.Name = "textBoxDefaultRoom";
            this.textBoxDefaultRoom.ReadOnly = true;
            this.textBoxDefaultRoom.TabStop = false;
            // 
            // btnLogin
            // 
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // pbSuccess
            // 
            resources.ApplyResources(this.pbSuccess, "pbSuccess");
            this.pbSuccess.Name = "pbSuccess";
            this.pbSuccess.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblModifyExistingSettings);
            this.panel1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lblModifyExistingSettings
            // 
            this.lblModifyExistingSettings.BackColor = System.Drawing.Color.White;
            this.lblModifyExistingSettings.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.lblModifyExistingSettings, "lblModifyExistingSettings");
            this.lblModifyExistingSettings.Name = "lblModifyExistingSettings";
            this.lblModifyExistingSettings.ReadOnly = true;
            this.lblModifyExistingSettings.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ConnectOutlookAddIn.Properties.Resources.AC_logo_big;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Control;
            this.panel3.Controls.Add(this.label3);
            this.panel3.Controls.Add(this.loadingCircleMacOSX);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Name = "label3";
            // 
            // pbFailed
            // 
            this.pbFailed.Image = global::ConnectOutlookAddIn.Properties.Resources.unchecked_16_v2;
            resources.ApplyResources(this.pbFailed, "pbFailed");
            this.pbFailed.Name = "pbFailed";
            this.pbFailed.TabStop = false;
            // 
            // textBoxServer
            // 
            this.textBoxServer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.textBoxServer, "textBoxServer");
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.ReadOnly = true;
            // 
            // loadingCircleMacOSX
            // 
            this.loadingCircleMacOSX.Active = false;
            this.loadingCircleMacOSX.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircleMacOSX.Color = System.Drawing.Color.DarkGray;
            this.loadingCircleMacOSX.ForeColor = System.Drawing.SystemColors.Control;
            this.loadingCircleMacOSX.InnerCircleRadius = 8;
            resources.ApplyResources(this.loadingCircleMacOSX, "loadingCircleMacOSX");
            this.loadingCircleMacOSX.Name = "loadingCircleMacOSX";
            this.loadingCircleMacOSX.NumberSpoke = 24;
            this.loadingCircleMacOSX.OuterCircleRadius = 9;
            this.loadingCircleMacOSX.RotationSpeed = 80;
            this.loadingCircleMacOSX.SpokeThickness = 4;
            this.loadingCircleMacOSX.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            // 
            // EditAdobeConnectSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pbSuccess);
            this.Controls.Add(this.pbFailed);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.textBoxDefaultRoom);
            this.Controls.Add(this.textBoxLogin);
            this.Controls.Add(this.btnEditDefaultRoom);
            this.Controls.Add(this.btnEditServer);
            this.Controls.Add(this.checkBoxAlwaysUseSSL);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.lblDefaultRoom);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblLogin);
            this.Controls.Add(this.textBoxServer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAdobeConnectSettings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditAdobeConnectSettings_FormClosing);
            this.Shown += new System.EventHandler(this.EditAdobeConnectSettings_Shown);
            this.VisibleChanged += new System.EventHandler(this.EditAdobeConnectSettings_VisibleChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EditAdobeConnectSettings_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pbSuccess)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFailed)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblLogin;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Label lblDefaultRoom;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.CheckBox checkBoxAlwaysUseSSL;
        private System.Windows.Forms.Button btnEditServer;
        private System.Windows.Forms.Button btnEditDefaultRoom;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private MRG.Controls.UI.LoadingCircle loadingCircleMacOSX;
        private System.Windows.Forms.RichTextBox textBoxLogin;
        private System.Windows.Forms.RichTextBox textBoxDefaultRoom;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.PictureBox pbSuccess;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pbFailed;
        private System.Windows.Forms.RichTextBox lblModifyExistingSettings;
        private System.Windows.Forms.RichTextBox textBoxServer;  
    }
}
