namespace ConnectOutlookAddIn
{
    partial class CreateMeetingRoom
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateMeetingRoom));
            this.tbxCreateMeetingInfo = new System.Windows.Forms.RichTextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblCustomURL = new System.Windows.Forms.Label();
            this.tbxServer = new System.Windows.Forms.TextBox();
            this.tbxRoomName = new System.Windows.Forms.TextBox();
            this.lblIncludeAudio = new System.Windows.Forms.Label();
            this.lblCreateManageMeeting = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbxAudio = new System.Windows.Forms.ComboBox();
            this.tbxName = new System.Windows.Forms.RichTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.loadingCircleMacOSX = new MRG.Controls.UI.LoadingCircle();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxCreateMeetingInfo
            // 
            resources.ApplyResources(this.tbxCreateMeetingInfo, "tbxCreateMeetingInfo");
            this.tbxCreateMeetingInfo.BackColor = System.Drawing.Color.White;
            this.tbxCreateMeetingInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxCreateMeetingInfo.Name = "tbxCreateMeetingInfo";
            this.tbxCreateMeetingInfo.ReadOnly = true;
            this.tbxCreateMeetingInfo.TabStop = false;
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // lblCustomURL
            // 
            resources.ApplyResources(this.lblCustomURL, "lblCustomURL");
            this.lblCustomURL.Name = "lblCustomURL";
            // 
            // tbxServer
            // 
            resources.ApplyResources(this.tbxServer, "tbxServer");
            this.tbxServer.Name = "tbxServer";
            this.tbxServer.ReadOnly = true;
            this.tbxServer.TabStop = false;
            // 
            // tbxRoomName
            // 
            resources.ApplyResources(this.tbxRoomName, "tbxRoomName");
            this.tbxRoomName.Name = "tbxRoomName";
            // 
            // lblIncludeAudio
            // 
            resources.ApplyResources(this.lblIncludeAudio, "lblIncludeAudio");
            this.lblIncludeAudio.Name = "lblIncludeAudio";
            // 
            // lblCreateManageMeeting
            // 
            resources.ApplyResources(this.lblCreateManageMeeting, "lblCreateManageMeeting");
            this.lblCreateManageMeeting.Name = "lblCreateManageMeeting";
            this.lblCreateManageMeeting.TabStop = true;
            this.lblCreateManageMeeting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreateManageMeeting_LinkClicked);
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
            // cbxAudio
            // 
            resources.ApplyResources(this.cbxAudio, "cbxAudio");
            this.cbxAudio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAudio.FormattingEnabled = true;
            this.cbxAudio.Name = "cbxAudio";
            // 
            // tbxName
            // 
            resources.ApplyResources(this.tbxName, "tbxName");
            this.tbxName.Name = "tbxName";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::ConnectOutlookAddIn.Properties.Resources.AC_logo_big;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.loadingCircleMacOSX);
            this.panel1.Name = "panel1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Name = "label3";
            // 
            // loadingCircleMacOSX
            // 
            resources.ApplyResources(this.loadingCircleMacOSX, "loadingCircleMacOSX");
            this.loadingCircleMacOSX.Active = false;
            this.loadingCircleMacOSX.BackColor = System.Drawing.Color.Transparent;
            this.loadingCircleMacOSX.Color = System.Drawing.Color.DarkGray;
            this.loadingCircleMacOSX.ForeColor = System.Drawing.SystemColors.Control;
            this.loadingCircleMacOSX.InnerCircleRadius = 8;
            this.loadingCircleMacOSX.Name = "loadingCircleMacOSX";
            this.loadingCircleMacOSX.NumberSpoke = 24;
            this.loadingCircleMacOSX.OuterCircleRadius = 9;
            this.loadingCircleMacOSX.RotationSpeed = 80;
            this.loadingCircleMacOSX.SpokeThickness = 4;
            this.loadingCircleMacOSX.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.tbxCreateMeetingInfo);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Name = "panel2";
            // 
            // CreateMeetingRoom
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tbxName);
            this.Controls.Add(this.cbxAudio);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblCreateManageMeeting);
            this.Controls.Add(this.lblIncludeAudio);
            this.Controls.Add(this.tbxRoomName);
            this.Controls.Add(this.tbxServer);
            this.Controls.Add(this.lblCustomURL);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateMeetingRoom";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateMeetingRoom_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.CreateMeetingRoom_VisibleChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CreateMeetingRoom_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RichTextBox tbxCreateMeetingInfo;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblCustomURL;
        private System.Windows.Forms.TextBox tbxServer;
        private System.Windows.Forms.TextBox tbxRoomName;
        private System.Windows.Forms.Label lblIncludeAudio;
        private System.Windows.Forms.LinkLabel lblCreateManageMeeting;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cbxAudio;
        private System.Windows.Forms.RichTextBox tbxName;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private MRG.Controls.UI.LoadingCircle loadingCircleMacOSX;
        private System.Windows.Forms.Panel panel2;
    }
}
