/*
 * Dialog that edits the session's conference number and participant code. Each show copies the
 * trimmed values from Session into the boxes. OK writes them back trimmed and sets
 * Session.UpdateInvitationText. Cancel discards the edits. Both buttons hide the form and show its
 * Owner.
 */
using System;
using System.Windows.Forms;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Edits the conference number and participant code of the room whose invitation is being
    /// customized. OK asks the owner to rewrite the invitation's audio lines.
    /// </summary>
    public class EditAudioDetails : Form
    {
        private Label lblConfNumber;
        private TextBox tbxConfNumber;
        private Label lblParticipantCode;
        private TextBox tbxParticipantCode;
        private Button btnOK;
        private Button btnCancel;

        public EditAudioDetails()
        {
            InitializeComponent();
        }

        private void EditAudioDetails_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                Session session = Session.GetSession();
                // ConfNumber and ParticipantCode must not be null here, because Trim is called on
                // them.
                tbxConfNumber.Text = session.ConfNumber.Trim();
                tbxParticipantCode.Text = session.ParticipantCode.Trim();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Session session = Session.GetSession();
            session.ConfNumber = tbxConfNumber.Text.Trim();
            session.ParticipantCode = tbxParticipantCode.Text.Trim();
            session.UpdateInvitationText = true;
            this.Hide();
            this.Owner.Show();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
            this.Owner.Show();
        }

        private void EditAudioDetails_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps alive this instance, which ThisAddIn creates once at
            // startup, so it can be shown again. Closing counts as Cancel.
            e.Cancel = true;
            btnCancel_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.lblConfNumber = new System.Windows.Forms.Label();
            this.tbxConfNumber = new System.Windows.Forms.TextBox();
            this.lblParticipantCode = new System.Windows.Forms.Label();
            this.tbxParticipantCode = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblConfNumber
            // 
            this.lblConfNumber.AutoSize = true;
            this.lblConfNumber.Location = new System.Drawing.Point(12, 15);
            this.lblConfNumber.Name = "lblConfNumber";
            this.lblConfNumber.Text = "Conference number:";
            // 
            // tbxConfNumber
            // 
            this.tbxConfNumber.Location = new System.Drawing.Point(140, 12);
            this.tbxConfNumber.Name = "tbxConfNumber";
            this.tbxConfNumber.Size = new System.Drawing.Size(188, 20);
            this.tbxConfNumber.TabIndex = 0;
            // 
            // lblParticipantCode
            // 
            this.lblParticipantCode.AutoSize = true;
            this.lblParticipantCode.Location = new System.Drawing.Point(12, 45);
            this.lblParticipantCode.Name = "lblParticipantCode";
            this.lblParticipantCode.Text = "Participant code:";
            // 
            // tbxParticipantCode
            // 
            this.tbxParticipantCode.Location = new System.Drawing.Point(140, 42);
            this.tbxParticipantCode.Name = "tbxParticipantCode";
            this.tbxParticipantCode.Size = new System.Drawing.Size(188, 20);
            this.tbxParticipantCode.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(172, 80);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(253, 80);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // EditAudioDetails
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(340, 117);
            this.Controls.Add(this.lblConfNumber);
            this.Controls.Add(this.tbxConfNumber);
            this.Controls.Add(this.lblParticipantCode);
            this.Controls.Add(this.tbxParticipantCode);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAudioDetails";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Audio details";
            this.VisibleChanged += new System.EventHandler(this.EditAudioDetails_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditAudioDetails_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
