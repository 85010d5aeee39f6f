/*
 * Asks for the name of a new user thread palette. OK rejects a blank name with an error message,
 * translated when the language table has one, and puts the focus back in the box. Otherwise it
 * stores the trimmed name in UserThreadName and closes with OK. The box takes at most 20
 * characters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Asks for the name of a new user palette (user thread); UserThreadName holds it after OK.
    /// </summary>
    public class frmNewUserThread : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label_ThreadName;
        private TextBox txtThreadName;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Stays empty until OK succeeds, so it is still empty after Cancel.
        /// </summary>
        public string UserThreadName = "";

        public frmNewUserThread()
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Spaces alone count as empty. The form stays open because btnOK sets no DialogResult
            // itself.
            if (txtThreadName.Text.Trim() == "")
            {
                string strTitle = "Error";
                string strMsg = "Please enter the Thread Name !";
                if (Settings.curLanguage != null)
                {
                    string text = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                    strTitle = (text == "") ? strTitle : text;
                    text = Settings.curLanguage.ApplyMessage("Msg_NoThreadName");
                    strMsg = (text == "") ? strMsg : text;
                }
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtThreadName.Focus();
                return;
            }

            UserThreadName = txtThreadName.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label_ThreadName = new Label();
            txtThreadName = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label_ThreadName
            // 
            label_ThreadName.Location = new Point(12, 18);
            label_ThreadName.Name = "label_ThreadName";
            label_ThreadName.Size = new Size(110, 20);
            label_ThreadName.Text = "Thread Name :";
            label_ThreadName.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtThreadName
            // 
            txtThreadName.Location = new Point(128, 17);
            txtThreadName.MaxLength = 20;
            txtThreadName.Name = "txtThreadName";
            txtThreadName.Size = new Size(200, 22);
            txtThreadName.TabIndex = 0;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(168, 54);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(76, 32);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(252, 54);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(76, 32);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmNewUserThread
            // 
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(342, 98);
            this.Controls.Add(label_ThreadName);
            this.Controls.Add(txtThreadName);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewUserThread";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New User Thread";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
