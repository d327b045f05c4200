namespace ConnectOutlookAddIn
{
    public partial class InvitationsMeetingRooms
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.TreeView tvMeetings;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private MRG.Controls.UI.LoadingCircle loadingCircleMacOSX;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ImageList imageList;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InvitationsMeetingRooms));
            this.tvMeetings = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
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
            // tvMeetings
            // 
            this.tvMeetings.AccessibleDescription = null;
            this.tvMeetings.AccessibleName = null;
            resources.ApplyResources(this.tvMeetings, "tvMeetings");
            this.tvMeetings.BackgroundImage = null;
            this.tvMeetings.ImageList = this.imageList;
            this.tvMeetings.Name = "tvMeetings";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder.png");
            this.imageList.Images.SetKeyName(1, "meeting.png");
            // 
            // btnCreate
            // 
            this.btnCreate.AccessibleDescription = null;
            this.btnCreate.AccessibleName = null;
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.BackgroundImage = null;
            this.btnCreate.Font = null;
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // richTextBox1
            // 
            this.richTextBox1.AccessibleDescription = null;
            this.richTextBox1.AccessibleName = null;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BackgroundImage = null;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.TabStop = false;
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
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.loadingCircleMacOSX);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Name = "label3";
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
            this.panel2.AccessibleDescription = null;
            this.panel2.AccessibleName = null;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BackgroundImage = null;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.richTextBox1);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Font = null;
            this.panel2.Name = "panel2";
            // 
            // InvitationsMeetingRooms
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.tvMeetings);
            this.Controls.Add(this.panel2);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "InvitationsMeetingRooms";
            this.VisibleChanged += new System.EventHandler(this.InvitationsMeetingRooms_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.InvitationsMeetingRooms_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
