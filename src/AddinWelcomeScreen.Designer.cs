namespace ConnectOutlookAddIn
{
    partial class AddinWelcomeScreen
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinWelcomeScreen));
            this.tbxWelcomeInfo = new System.Windows.Forms.RichTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chbDontshow = new System.Windows.Forms.CheckBox();
            this.lblDontShow = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxWelcomeInfo
            // 
            this.tbxWelcomeInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbxWelcomeInfo, "tbxWelcomeInfo");
            this.tbxWelcomeInfo.Name = "tbxWelcomeInfo";
            this.tbxWelcomeInfo.ReadOnly = true;
            this.tbxWelcomeInfo.TabStop = false;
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
            // chbDontshow
            // 
            resources.ApplyResources(this.chbDontshow, "chbDontshow");
            this.chbDontshow.Name = "chbDontshow";
            this.chbDontshow.UseVisualStyleBackColor = true;
            // 
            // lblDontShow
            // 
            resources.ApplyResources(this.lblDontShow, "lblDontShow");
            this.lblDontShow.Name = "lblDontShow";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ConnectOutlookAddIn.Properties.Resources.AC_logo_big;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbxWelcomeInfo);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // AddinWelcomeScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblDontShow);
            this.Controls.Add(this.chbDontshow);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddinWelcomeScreen";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddinWelcomeScreen_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AddinWelcomeScreen_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RichTextBox tbxWelcomeInfo;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chbDontshow;
        private System.Windows.Forms.Label lblDontShow;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
    }
}
